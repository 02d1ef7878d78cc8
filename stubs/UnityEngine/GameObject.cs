// Stand-in for Unity's GameObject and Transform: a named node in a hierarchy with a world
// position. There is no rotation or scale, so a local point is the world point less the position.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject
    {
        public string name;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform(this);
        }
    }

    public class Transform
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;

        internal Transform(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }

        public GameObject gameObject { get; }

        public Vector3 position { get; set; }

        public Transform parent
        {
            get { return _parent; }
            set
            {
                _parent?.children.Remove(this);
                _parent = value;
                _parent?.children.Add(this);
            }
        }

        /// <summary>
        /// "" gives this transform; "a/b" walks the children by name; null when not found.
        /// </summary>
        public Transform Find(string path)
        {
            var found = this;
            if (string.IsNullOrEmpty(path))
            {
                return found;
            }
            foreach (var name in path.Split('/'))
            {
                found = found.children.Find(c => c.gameObject.name == name);
                if (found == null)
                {
                    return null;
                }
            }
            return found;
        }

        public Vector3 InverseTransformPoint(Vector3 point) => point - position;
    }
}
