/*
 * Finds the sprite to show for a named Rewired action, based on player 0's most recently used
 * controller. For a joystick, the action's first mapped element is looked up in whichever
 * ControllerGlyphMap in controllers lists that joystick's hardware GUID. Otherwise the mouse
 * bindings are checked first and the keyboard bindings second, each against its own map. The
 * player is fetched in Awake, so lookups need Awake to have run first.
 */
using Rewired;
using UnityEngine.UI;
using UnityEngine;

namespace almost
{
    public class GlyphManager : Singleton<GlyphManager>
    {
       public ControllerGlyphMap[] controllers = null; // assign in Inspector  
       public ControllerGlyphMap keyboard = null; // assign in Inspector
       public ControllerGlyphMap mouse = null; // assign in Inspector
       public Player player;

        protected override void Awake()
        {
            base.Awake();
            // Player 0 is cached here, and every later lookup reads its controllers and maps.
            player = ReInput.players.GetPlayer(0);
        }

        public Sprite GetGlyphForAction(string actionName)
        {
            Controller currController = player.controllers.GetLastActiveController();
            
            // Before any controller has been used, the first joystick is used if one is connected;
            // otherwise the keyboard is used.
            if (currController == null)         
            {     
                if(player.controllers.joystickCount >0)
                {
                  currController =player.controllers.Joysticks[0];
                }else
                {
                    currController = player.controllers.Keyboard;
                }       
            }

            InputAction action = ReInput.mapping.GetAction(actionName);

            // An action name unknown to Rewired yields null before any map is read.
            if (action == null)
            {
                return null;
            }

            ActionElementMap actionElementMap;

            // Switch based on the controller type

            if (currController.type == ControllerType.Joystick)
            {
                // Get the glyph based on the joystick axis

                actionElementMap = player.controllers.maps.GetFirstElementMapWithAction(currController, action.id, true);

                // A joystick with no element bound to the action logs the action name and shows no
                // glyph.
                if (actionElementMap == null)
                {
                    print("Missing action glyph " + actionName);
                    return null;
                }

                // The hardware type GUID identifies the joystick model rather than the device, so
                // two pads of the same model share one map.
                return GetGlyph(((Joystick)currController).hardwareTypeGuid, actionElementMap.elementIdentifierId, actionElementMap.axisRange);
            }
            else
            {
                // Return a keyboard or mouse glyph. Check mouse first

                actionElementMap = player.controllers.maps.GetFirstElementMapWithAction(player.controllers.Mouse, action.id, true);
                // The mouse is checked before the keyboard whichever of the two was used last, so
                // an action bound on both shows the mouse glyph.
                if (actionElementMap != null)
                {
                    return GetGlyph(ControllerType.Mouse, actionElementMap.elementIdentifierId, actionElementMap.axisRange);
                }

                actionElementMap = player.controllers.maps.GetFirstElementMapWithAction(player.controllers.Keyboard, action.id, true);
                if (actionElementMap != null)
                {
                    return GetGlyph(ControllerType.Keyboard, actionElementMap.elementIdentifierId, actionElementMap.axisRange);
                }
            }

            // Reached only when neither the mouse nor the keyboard has the action bound.
            return null;
        }

        private Sprite GetGlyph(ControllerType type, int elementIdentifierId, AxisRange axisRange)
        {
            // Any type other than Keyboard is looked up in the mouse map.
            if (type == ControllerType.Keyboard) return keyboard.GetGlyph(elementIdentifierId, axisRange);
            return mouse.GetGlyph(elementIdentifierId, axisRange);
        }
       /// <summary>
       /// Reads the singleton instance's controllers in order and skips null entries. The first map
       /// that lists the GUID decides the result, so if that map has no entry for the element, null
       /// is returned and later maps are not tried.
       /// </summary>
       public Sprite GetGlyph (System.Guid joystickGuid, int elementIdentifierId, AxisRange axisRange) {
            for(int i = 0; i < Singleton<GlyphManager>.Instance.controllers.Length; i++) {
                if(Singleton<GlyphManager>.Instance.controllers[i] == null) continue; 
                if(!Singleton<GlyphManager>.Instance.controllers[i].IsCompatible(joystickGuid)) continue;
                return Singleton<GlyphManager>.Instance.controllers[i].GetGlyph(elementIdentifierId, axisRange);
            }
            return null;
        }
    }
}
