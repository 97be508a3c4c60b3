// Stand-in for UnityEngine.AI as the game's characters use it: a NavMeshAgent that, while enabled on an
// active object, walks its transform toward its destination in a straight line at `speed` each frame
// and stops there (there is no navigation mesh), and a NavMeshObstacle that only keeps its enabled state.
// Written for this project from its callers.
namespace UnityEngine.AI
{
    public sealed class NavMeshAgent : Behaviour
    {
        private bool _hasPath;
        private Vector3 _destination;
        private Vector3 _velocity;

        public float speed { get; set; } = 3.5f;
        public bool updateRotation { get; set; } = true;

        /// <summary>Where the agent is going; its own position when it has no path.</summary>
        public Vector3 destination
        {
            get { return _hasPath ? _destination : transform.position; }
            set { SetDestination(value); }
        }

        /// <summary>The next corner of the path: with straight paths, the destination.</summary>
        public Vector3 steeringTarget
        {
            get { return _hasPath ? _destination : transform.position; }
        }

        /// <summary>The movement of the last frame per second.</summary>
        public Vector3 velocity
        {
            get { return _velocity; }
        }

        private bool Active
        {
            get { return !_destroyed && enabled && gameObject != null && gameObject.activeInHierarchy; }
        }

        /// <summary>Starts walking to the target; false (nothing happens) when the agent is disabled or inactive.</summary>
        public bool SetDestination(Vector3 target)
        {
            if (!Active) return false;
            _destination = target;
            _hasPath = true;
            return true;
        }

        public void ResetPath()
        {
            _hasPath = false;
            _velocity = Vector3.zero;
        }

        internal override void EngineDisable()
        {
            ResetPath();
        }

        /// <summary>One frame of walking (called by the frame loop for live agents).</summary>
        internal override void EngineUpdate()
        {
            Step(Time.deltaTime);
        }

        internal void Step(float dt)
        {
            if (!Active || !_hasPath) { _velocity = Vector3.zero; return; }
            if (dt <= 0f) { _velocity = Vector3.zero; return; }
            Vector3 pos = transform.position;
            Vector3 to = _destination - pos;
            float left = Vector3.Distance(pos, _destination);
            if (left <= 0f)
            {
                _velocity = Vector3.zero;
                return;
            }
            float step = Mathf.Min(speed * dt, left);
            float dist = Vector3.Distance(pos, _destination);
            Vector3 move = new Vector3(to.x / dist * step, to.y / dist * step, to.z / dist * step);
            _velocity = new Vector3(move.x / dt, move.y / dt, move.z / dt);
            Vector3 next = new Vector3(pos.x + move.x, pos.y + move.y, pos.z + move.z);
            if (step >= dist) next = _destination;
            transform.position = next;
        }
    }

    public sealed class NavMeshObstacle : Behaviour
    {
    }
}
