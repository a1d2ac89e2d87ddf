// Stand-in for the A* Pathfinding Project's AIPath: while enabled, moves its transform straight
// toward destination at maxSpeed after SearchPath, and calls OnTargetReached once on arrival.
using UnityEngine;

namespace Pathfinding
{
    public class AIPath : MonoBehaviour
    {
        public Vector3 destination;
        public float maxSpeed = 5f;
        private bool _hasPath;

        public void SearchPath() => _hasPath = true;

        public virtual void OnTargetReached() { }

        private void Update()
        {
            if (!_hasPath) return;
            Vector2 from = transform.position;
            Vector2 to = destination;
            float step = maxSpeed * Time.deltaTime;
            float distance = Vector2.Distance(from, to);
            if (distance > step)
            {
                transform.position = (Vector3)(from + (to - from) * (step / distance)) + new Vector3(0, 0, transform.position.z);
                return;
            }
            transform.position = new Vector3(to.x, to.y, transform.position.z);
            _hasPath = false;
            OnTargetReached();
        }
    }
}
