// Stand-in for Unity's LayerMask: a 32-bit layer bit mask plus the layer name table (builtins, then names registered on first use from 8 up).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        int m_Mask;

        static readonly object s_Lock = new object();
        static readonly string[] s_Names = BuiltinNames();
        static string[] BuiltinNames()
        {
            var names = new string[32];
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
            return names;
        }

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer > 31) return "";
            lock (s_Lock) return s_Names[layer] ?? "";
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (s_Lock)
            {
                for (int i = 0; i < 32; i++) if (s_Names[i] == layerName) return i;
                // Unity returns -1 for a name not defined in the project's layers; this stub
                // instead claims the first empty slot from 8 up for it, so later calls find the
                // same layer.
                for (int i = 8; i < 32; i++)
                {
                    if (s_Names[i] == null) { s_Names[i] = layerName; return i; }
                }
                return -1;
            }
        }

        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null) throw new ArgumentNullException(nameof(layerNames));
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }

        public override string ToString() => m_Mask.ToString();
    }
}
