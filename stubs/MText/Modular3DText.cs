// Stand-in for Modular 3D Text: a component that keeps its text and font size and builds no meshes.
using UnityEngine;

namespace MText
{
    public class Modular3DText : MonoBehaviour
    {
        public string Text = "";
        public Vector3 fontSize = new Vector3(8f, 8f, 1f);
        public void UpdateText(string newText) => Text = newText ?? "";
        public void UpdateText() { }
    }
}
