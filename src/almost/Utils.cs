using System;
using UnityEngine;
using System.Reflection;
using UnityEngine.UI;

namespace almost
{
    public static class Utils
    {
        /// <summary>
        /// Copies declared writable properties and all declared fields from other onto comp via
        /// reflection. Inherited members are skipped because of DeclaredOnly. Returns null when the
        /// runtime types differ.
        /// </summary>
        public static T GetCopyOf<T>(this Component comp, T other) where T : Component
        {
            Type type = comp.GetType();
            if (type != other.GetType()) return null; // type mis-match
            BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Default | BindingFlags.DeclaredOnly;
            PropertyInfo[] pinfos = type.GetProperties(flags);
            foreach (var pinfo in pinfos)
            {
                if (pinfo.CanWrite)
                {
                    try
                    {
                        pinfo.SetValue(comp, pinfo.GetValue(other, null), null);
                    }
                    catch { } // In case of NotImplementedException being thrown. For some reason specifying that exception didn't seem to catch it, so I didn't catch anything specific.
                }
            }
            FieldInfo[] finfos = type.GetFields(flags);
            foreach (var finfo in finfos)
            {
                // Fields are copied after properties, so a field value overrides whatever a
                // property setter wrote.
                finfo.SetValue(comp, finfo.GetValue(other));
            }
            return comp as T;
        }

        /// <summary>
        /// Maps a world point to a world position on the canvas plane, for placing UI over scene
        /// objects. The canvas worldCamera is used for the screen-to-local step, not the camera
        /// argument.
        /// </summary>
        public static Vector3 WorldToUISpace(Canvas parentCanvas, Camera camera, Vector3 worldPos)
        {
            // Convert the world for screen point so that it can be used with ScreenPointToLocalPointInRectangle function
            Vector3 screenPos = camera.WorldToScreenPoint(worldPos);
            Vector2 movePos;

            // Convert the screenpoint to ui rectangle local point
            RectTransformUtility.ScreenPointToLocalPointInRectangle(parentCanvas.transform as RectTransform, screenPos, parentCanvas.worldCamera, out movePos);
            // Convert the local point to world point
            return parentCanvas.transform.TransformPoint(movePos);
        }

        /// <summary>
        /// Same as WorldToUISpace, but the input is already a screen position, such as a touch.
        /// </summary>
        public static Vector3 TouchToUISpace(Canvas parentCanvas, Camera camera, Vector3 touchPos)
        {
            Vector2 movePos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(parentCanvas.transform as RectTransform, touchPos, parentCanvas.worldCamera, out movePos);
            // Convert the local point to world point
            return parentCanvas.transform.TransformPoint(movePos);
        }

        public static Canvas GetCanvas(Component component)
        {
            var canvases = component.GetComponentsInParent<Canvas>();
            Canvas canvas = null;
            if (canvases != null && canvases.Length > 0)
                canvas = canvases[canvases.Length - 1];
            return canvas;
        }
    }
}
