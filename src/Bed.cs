/*
 * Tracks a hospital bed that is free, reserved, or holding a patient, and can be carried by
 * following another transform. Reserve clears IsFree, TakePatient attaches the patient to the
 * slot, and ReleasePatient empties the bed and frees it again. Follow and Release start and stop
 * carrying, with the rolling sound and the colliders switched to match.
 */
using TMPro;
using UnityEngine;

public class Bed : MonoBehaviour
{
	[SerializeField] private Transform[] _entrances;
	[SerializeField] private Transform _slot;
	[SerializeField] private Transform _front;
	[SerializeField] private AudioSource _sound;
	[SerializeField] private TextMeshPro _state;
	private PatientBrain _patient;
	private Transform _target;
	private Vector3 _targetOffset;
	private Collider2D[] _colliders;
	public bool IsFree { get; private set; }
	public bool IsMoving { get => _target != null; }
	public Vector3 RandomEntrance { get => _entrances.GetRandomItem().position; }
	public Vector3 Slot { get => _slot.position; }
	public Vector3 Front { get => _front.position; }
	public PatientBrain Patient { get => _patient;}

	public void Awake()
	{
		IsFree = true;
		_colliders = GetComponentsInChildren<Collider2D>();
	}

	public void Update()
	{
		if (_target != null)
		{
			// The offset taken in Follow keeps the bed at the same distance from the carrier, so
			// it does not jump onto the carrier's position.
			transform.position = _target.position + _targetOffset;
		}
		// A bed that is not free but has no patient yet, as after Reserve, shows "reserved".
		_state.text = IsFree ? "free" : (_patient ? _patient.PatientModel.Fullname : "reserved");
	}

	public void Reserve()
	{
		IsFree = false;
	}

	public void Follow(Transform trans)
	{
		_target = trans;
		_targetOffset = transform.position - trans.position;
		_sound.Play();
		// The bed's own colliders are off while it is carried and are turned back on by Release.
		DisableColliders();
	}

	public void Release()
	{
		_target = null;
		_sound.Stop();
		EnableColliders();
	}

	private void DisableColliders()
	{
		foreach (Collider2D c in _colliders)
			c.enabled = false;
	}
	
	private void EnableColliders()
	{
		foreach (Collider2D c in _colliders)
			c.enabled = true;
	}

	public void TakePatient(PatientBrain patientBrain)
	{
		_patient = patientBrain;
		// Parenting to the slot makes the patient move with the bed while it is carried.
		patientBrain.transform.SetParent(_slot);
	}

	public void ReleasePatient()
	{
		_patient = null;
		IsFree = true;
	}
}
