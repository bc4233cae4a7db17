// Stand-in for Unity: colliders as world-space boxes; the frame step sends trigger messages.
namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private bool m_IsTrigger;

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }

        public bool isTrigger
        {
            get => m_IsTrigger;
            set => m_IsTrigger = value;
        }

        internal virtual Vector3 WorldCenter => transform.position;
        internal virtual Vector3 WorldSize => Vector3.zero;

        internal bool Overlaps(Collider other)
        {
            var distance = WorldCenter - other.WorldCenter;
            var reach = (WorldSize + other.WorldSize) * 0.5f;
            return System.Math.Abs(distance.x) < reach.x && System.Math.Abs(distance.y) < reach.y && System.Math.Abs(distance.z) < reach.z;
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get => m_Center;
            set => m_Center = value;
        }

        public Vector3 size
        {
            get => m_Size;
            set => m_Size = value;
        }

        /// <summary>
        /// Rotation is ignored here: the center and box are only scaled and offset. Unity applies
        /// the full transform, rotation included.
        /// </summary>
        internal override Vector3 WorldCenter => transform.position + Vector3.Scale(transform.lossyScale, m_Center);

        internal override Vector3 WorldSize
        {
            get
            {
                var size = Vector3.Scale(transform.lossyScale, m_Size);
                return new Vector3(System.Math.Abs(size.x), System.Math.Abs(size.y), System.Math.Abs(size.z));
            }
        }
    }
}
