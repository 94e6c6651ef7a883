/*
 * Unity component pairing a UI Text label with an integer value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LordaDex
{
    public class GraphAbscissa : MonoBehaviour
    {
        public Text m_Title;
        public int m_Value;
    }
}
