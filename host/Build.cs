// Small helpers the scene builders share: objects, components with their fields, labels, buttons, boxes.
using System;
using UnityEngine;

namespace Host
{
    public static class Build
    {
        /// <summary>A new object under parent (or at the root) at a local position.</summary>
        public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
        {
            GameObject go = new GameObject(name);
            if (parent != null) { go.transform.SetParent(parent, false); go.layer = parent.gameObject.layer; }
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        /// <summary>Adds a component and sets its fields (Awake runs when the scene or clone goes live).</summary>
        public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
        {
            T c = go.AddComponent<T>();
            if (set != null) set(c);
            return c;
        }

        public static GameObject Inactive(GameObject go) { go.SetActive(false); return go; }

        public static UILabel Label(string name, Transform parent, string text = "", string localizeKey = null)
        {
            GameObject go = Obj(name, parent);
            UILabel label = Add<UILabel>(go, l => l.text = text);
            if (localizeKey != null) Add<UILocalize>(go, l => l.key = localizeKey);
            return label;
        }

        public static UISprite Sprite(string name, Transform parent)
        {
            return Add<UISprite>(Obj(name, parent));
        }

        /// <summary>A button: a box for taps and a UIEventTrigger whose onClick runs the callback.</summary>
        public static GameObject Button(string name, Transform parent, EventDelegate.Callback onClick, float x = 0, float y = 0)
        {
            GameObject go = Obj(name, parent, x, y);
            Box(go, new Vector3(100, 50, 1));
            UIEventTrigger trigger = Add<UIEventTrigger>(go);
            if (onClick != null) EventDelegate.Set(trigger.onClick, onClick);
            return go;
        }

        public static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false, Vector3 center = default(Vector3))
        {
            return Add<BoxCollider>(go, b => { b.size = size; b.isTrigger = trigger; b.center = center; });
        }

        public static AudioSource Audio(string name, Transform parent)
        {
            return Add<AudioSource>(Obj(name, parent));
        }

        /// <summary>A blank art placeholder: a mesh renderer with its own material.</summary>
        public static MeshRenderer Mesh(string name, Transform parent, float x = 0, float y = 0, float z = 0)
        {
            GameObject go = Obj(name, parent, x, y, z);
            Add<MeshFilter>(go, f => f.mesh = new UnityEngine.Mesh { name = name });
            return Add<MeshRenderer>(go, r => r.material = new Material { name = name });
        }
    }
}
