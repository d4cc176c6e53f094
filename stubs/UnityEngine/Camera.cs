// Stand-in for the engine's Camera: draws nothing, but keeps its projection (orthographic by
// default, size 5) and converts points between world and screen with plain math. Camera.main is
// the enabled camera tagged "MainCamera"; the unwritten scene's "Main Camera" gets one on first use.
using System;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }

        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = (Camera)go.GetComponent(typeof(Camera), false);
                    if (c != null && c.enabled) return c;
                }
                GameObject holder = GameObject.Find("Main Camera");
                if (holder == null)
                {
                    holder = new GameObject("Main Camera");
                    holder.transform.position = new Vector3(0f, 0f, -10f);
                }
                holder.tag = "MainCamera";
                return holder.GetComponent<Camera>();
            }
        }

        /// <summary>Half the view's height at the given distance in front of the camera.</summary>
        float HalfHeight(float distance)
        {
            return orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(local.z), w = Screen.width, hp = Screen.height;
            if (h == 0f) return new Vector3(w / 2f, hp / 2f, local.z);
            return new Vector3(w / 2f * (1f + local.x / (h * aspect)), hp / 2f * (1f + local.y / h), local.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z), w = Screen.width, hp = Screen.height;
            float nx = w == 0f ? 0f : position.x / w * 2f - 1f, ny = hp == 0f ? 0f : position.y / hp * 2f - 1f;
            var local = new Vector3(nx * h * aspect, ny * h, position.z);
            return transform.position + transform.rotation * local;
        }
    }
}
