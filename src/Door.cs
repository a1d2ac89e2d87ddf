/*
 * Runs a sliding double door. Each frame it counts the character controllers within the detection
 * radius. If there is at least one, the left leaf eases toward its closed x minus the offset and
 * the right leaf toward its closed x plus it; otherwise both ease back. The open and close sounds
 * play only when that state changes, not every frame.
 */
using System.Linq;
using UnityEngine;

public class Door : MonoBehaviour
{
    [SerializeField] private Transform _left;
    [SerializeField] private Transform _right;
    [SerializeField] private float _openingOffset;
    [SerializeField] private float _openingSpeed;
    [SerializeField] private float _detectionRadius;
    [SerializeField] private AudioSource _openSound;
    [SerializeField] private AudioSource _closeSound;
    private float _initialLeft;
    private float _initialRight;
    private bool _isOpening;

    void Awake()
    {
        // The x positions in the scene at Awake count as closed, and all movement targets are
        // measured from them.
        _initialLeft = _left.position.x;
        _initialRight = _right.position.x;
    }

    public void Update()
    {
        CheckState();
        MoveDoors();
    }

    private void MoveDoors()
    {
        MoveDoor(_left, _initialLeft, -_openingOffset, _isOpening);
        MoveDoor(_right, _initialRight, _openingOffset, _isOpening);
    }

    private void MoveDoor(Transform door, float initial, float offset, bool isOpening)
    {
        var x = isOpening ? initial + offset : initial;
        var current = door.position;
        var target = new Vector2(x, current.y);
        // Each frame moves the leaf by a fraction of the remaining gap, so it slows as it nears
        // the target. For example, speed 5 at 0.02 s per frame covers 10% of the gap. Lerp clamps,
        // so a product of 1 or more snaps straight to the target.
        door.position = Vector2.Lerp(current, target, Time.deltaTime * _openingSpeed);
    }

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, _detectionRadius);
    }

    private void CheckState()
    {
        // Every controller in the scene is searched each frame. Distance is measured on x and y
        // only.
        var controllers = FindObjectsOfType<AbstractCharacterController>().Where(c => Vector2.Distance(transform.position, c.transform.position) <= _detectionRadius);
        var isOpen = controllers.Count() > 0;
        // Comparing with the previous frame's state limits each sound to a change between open and
        // closed.
        if (isOpen != _isOpening)
        {
            if (isOpen)
            {
                _openSound.Play();
            }
            else
            {
                _closeSound.Play();
            }
        }
        _isOpening = isOpen;
    }
}
