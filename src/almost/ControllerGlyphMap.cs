/*
 * Maps controller element ids to sprites for the joystick models listed in joysticks. GlyphManager
 * first calls IsCompatible with a joystick's hardware type GUID to pick a map. It then calls
 * GetGlyph, which finds the entry for the element id and lets that entry pick a sprite by axis
 * range.
 */
using Rewired;
using UnityEngine;

namespace almost
{
    [CreateAssetMenu(fileName = "ControllerGlyphMap", menuName = "Controller Glyph Map")]
    public class ControllerGlyphMap : ScriptableObject
    {        
       public ControllerType controllerType;        
       public Rewired.Data.Mapping.HardwareJoystickMap[] joysticks;
       public GlyphEntry[] glyphs;
       public Sprite[] sprites;
        /// <summary>
        /// Returns the first entry whose id matches. Null entries are skipped, and null comes back
        /// when glyphs is unset or nothing matches.
        /// </summary>
        public Sprite GetGlyph(int elementIdentifierId, AxisRange axisRange) {
            if(glyphs == null) return null;
            for(int i = 0; i < glyphs.Length; i++) {
                if(glyphs[i] == null) continue;
                if(glyphs[i].elementIdentifierId != elementIdentifierId) continue;
                return glyphs[i].GetGlyph(axisRange);
            }
            return null; 
        }
        
        public bool IsCompatible(System.Guid joystickGuid) {
            // An unset or empty joysticks array means the map matches no joystick.
            if(joysticks == null || joysticks.Length == 0) return false;
            for (int i = 0; i < joysticks.Length; i++) {
                if(joysticks[i].Guid == joystickGuid) return true;
            }
            return false;
        }

        /// <summary>
        /// Builds one entry per sprite, but only while glyphs is empty. The new entries keep
        /// elementIdentifierId at its default of 0.
        /// </summary>
        void CreadeGlyphs()
        {
            if (glyphs.Length != 0)
            {
                return;
            }
            glyphs = new GlyphEntry[sprites.Length];
            for (int i = 0; i < sprites.Length; i++)
            {
                glyphs[i] = new GlyphEntry()
                {
                    glyph = sprites[i]
                };
            }
        }

    }
}
