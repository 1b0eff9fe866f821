// Stand-in for UnityEngine.AI.NavMeshAgent (engine host): walks its transform straight to the destination at its speed.
namespace UnityEngine.AI {
	public class NavMeshAgent : Behaviour {
		public float speed = 3.5f;
		public bool isStopped;
		bool hasPath;
		Vector3 target;

		public Vector3 nextPosition {
			get { return transform.position; }
			set { transform.position = value; }
		}
		public bool SetDestination(Vector3 target) {
			this.target = target;
			hasPath = true;
			return true;
		}

		void Update() {
			if (!hasPath || isStopped || Time.deltaTime <= 0f) return;
			Vector3 pos = transform.position, to = target - pos;
			float dist = to.magnitude;
			if (dist < 1e-4f) return;
			// The agent moves in a straight line at full speed, ignoring the navmesh, acceleration
			// and angular speed, unlike Unity's agent.
			transform.position = pos + to / dist * Mathf.Min(speed * Time.deltaTime, dist);
			Vector3 flat = new Vector3(to.x, 0f, to.z);
			if (flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
		}
	}
}
