// Stand-in for Fluid Simple Spellcheck's inspector attribute: marks a text area, checks nothing.
using UnityEngine;

namespace CleverCrow.Fluid.SimpleSpellcheck
{
    public class TextAreaSpellCheckAttribute : PropertyAttribute { }
}
