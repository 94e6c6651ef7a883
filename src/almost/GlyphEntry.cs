/*
 * Holds the sprites for one controller element: a main glyph, plus optional separate glyphs for
 * the positive and negative halves of an axis.
 */
using System;
using UnityEngine;
using Rewired;

namespace almost
{
    [Serializable]
    public class GlyphEntry
    {
       public int elementIdentifierId;        
       public Sprite glyph;        
       public Sprite glyphPos;        
       public Sprite glyphNeg;        
       /// <summary>
       /// Full returns glyph. Positive and Negative return their own sprite, or glyph when that
       /// sprite is unset.
       /// </summary>
       public Sprite GetGlyph (AxisRange axisRange) {
            switch(axisRange) {
                case AxisRange.Full:
                    return glyph;
                case AxisRange.Positive:
                   return glyphPos == null ? glyph : glyphPos;
                case AxisRange.Negative:
                    return glyphNeg == null ? glyph : glyphNeg;
            }
            return null; // shouldn't get here
        }  
    }
}
