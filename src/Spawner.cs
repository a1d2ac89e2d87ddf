/*
 * Instantiates patient prefabs. Initialize places the configured starting patients in zones
 * matching their states. Update then spawns one more at the spawner's position every spawnRate
 * seconds, and each new character's model is announced through Spawned.
 */
using System;
using ZENTEVO.Model;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    [SerializeField]
    private PatientBrain _prefab;
    private float _spawnRate;
    /// <summary>
    /// Starts at float.MaxValue so the first Update after Initialize passes the check and spawns at
    /// once; afterwards it counts seconds since the last spawn.
    /// </summary>
    private float _tx = float.MaxValue;

    public event EventHandler<SpawnedEventArgs> Spawned;

    public void Initialize(float spawnRate, PatientsConfig[] patientsAtStart)
    {
        _spawnRate = spawnRate;
        foreach (var item in patientsAtStart)
        {
            for (int i = 0; i < item.amount; i++)
            {
                Spawn(_prefab, item.state, GetRandomMapPoint(item.state));
            }
        }
    }

    private void Update()
    {
        // Also covers the time before Initialize, when _spawnRate is still 0.
        if(_spawnRate <= 0f)
        {
            return;
        }
        _tx += Time.deltaTime;
        if(_tx >= _spawnRate)
        {
            Spawn(_prefab);
            // Reset to 0 rather than reduced by spawnRate, so any excess time in that frame is
            // dropped.
            _tx = 0f;
        }
    }

    private void Spawn(PatientBrain prefab)
    {
        var instance = Instantiate(prefab, transform.position, Quaternion.identity);
        Spawned?.Invoke(this, new SpawnedEventArgs(instance.Model));
    }

    private void Spawn(PatientBrain prefab, PatientState state, Vector3 at)
    {
        var instance = Instantiate(prefab, at, Quaternion.identity);
        var model = instance.Model as Patient;
        if(state == PatientState.Surgery)
        {
            // Type set to Patient before NextStep, so if the step change reaches
            // PatientBrain.HandleStep, step 2 routes to GoToSurgery instead of Leave or Visit.
            model.SetType(PatientType.Patient);
            model.NextStep();
        }
        if(state == PatientState.Recovery)
        {
            // This moves through step 2 to step 3, so a patient that starts in recovery skips
            // surgery play; the type is set first for the same reason as above.
            model.SetType(PatientType.Patient);
            model.NextStep();
            model.NextStep();
        }
        Spawned?.Invoke(this, new SpawnedEventArgs(instance.Model));
    }

    private Vector2 GetRandomMapPoint(PatientState patientState)
    {
        switch(patientState)
        {
            case PatientState.Admission:
                return (Vector2)Map.GetRandomPoint(Map.Zone.Admission);
            case PatientState.Surgery:
                return (Vector2)Map.GetRandomPoint(Map.Zone.Surgery);
            case PatientState.Recovery:
                // Recovery patients start in the surgery zone, like surgery ones.
                return (Vector2)Map.GetRandomPoint(Map.Zone.Surgery);
            default:
                return (Vector2)Map.GetRandomPoint();
        }
    }
}
