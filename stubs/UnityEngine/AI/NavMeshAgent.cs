// Stand-in for UnityEngine.AI.NavMeshAgent (engine host): walks its transform straight to the destination at its speed.
namespace UnityEngine.AI {
	public class NavMeshAgent : Behaviour {
		public float speed = 3.5f;
		public float stoppingDistance;
		public bool isStopped;
		public bool hasPath { get; private set; }
		public Vector3 velocity { get; private set; }
		Vector3 target;

		public Vector3 destination { get { return hasPath ? target : transform.position; } set { SetDestination(value); } }
		public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, target) : 0f; } }
		public Vector3 nextPosition {
			get { return transform.position; }
			set { transform.position = value; }
		}
		public bool SetDestination(Vector3 target) {
			this.target = target;
			hasPath = true;
			return true;
		}
		public void ResetPath() { hasPath = false; velocity = Vector3.zero; }
		public bool Warp(Vector3 position) { transform.position = position; ResetPath(); return true; }

		void Update() {
			velocity = Vector3.zero;
			if (!hasPath || isStopped || Time.deltaTime <= 0f) return;
			Vector3 pos = transform.position, to = target - pos;
			float dist = to.magnitude;
			if (dist <= stoppingDistance || dist < 1e-4f) return;
			Vector3 step = to / dist * Mathf.Min(speed * Time.deltaTime, dist - stoppingDistance);
			transform.position = pos + step;
			velocity = step / Time.deltaTime;
			Vector3 flat = new Vector3(to.x, 0f, to.z);
			if (flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
		}
	}
}
