/*
 * Brain for a doctor. As a wanderer it walks to random points in a zone, idles for a random time
 * after each arrival, then walks again. Meanwhile every physics step counts down a timer that
 * re-picks the zone every 30 to 60 seconds. A zone change only takes effect at the next walk.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class DoctorBrain : AbstractBrain {
    // Attributes
    // ---------------------------------------------------------------------
    [SerializeField] private Interactable _interactable;

    [SerializeField] private bool _isWanderer = true;
    [SerializeField] private float _minIdleTime;
    [SerializeField] private float _maxIdleTime;

    // State
    // -------------------------------------------------

    // Zoning state
    // ---------------------------------------------------------------------
    private Map.Zone _zone;

    // Biorythm sensation
    // ---------------------------------------------------------------------
    private float _tx;
    private const float MinTimeZoneChange = 30f;
    private const float MaxTimeZoneChange = 60f;

    // Waiting delayer...
    private Delay _idleDelay;

    protected override void Start() {
        base.Start();

        if (_isWanderer) {
            // _tx starts at 0, so this first update picks a zone before the first walk.
            UpdateZone();
            Wander(_zone);
        }

        // Disable encounter during the game
        _interactable.AddConstraint(() => false);
    }

    private void FixedUpdate() {
        UpdateZone();
    }

    private void UpdateZone() {
        // Inside FixedUpdate, Time.deltaTime holds the fixed step, so the countdown runs in
        // seconds.
        _tx -= Time.deltaTime;

        if (_tx <= 0f) {
            _tx = GetZoneChangeTiming(MinTimeZoneChange, MaxTimeZoneChange);
            _zone = GetZone();
        }
    }

    protected override ZENTEVO.Model.Character CreateModel() {
        return new ZENTEVO.Model.Doctor();
    }

    private void Wander(Map.Zone zone) {
        _controller.GoTo(Map.GetRandomPoint(zone));
    }

    private float GetZoneChangeTiming(float min, float max) {
        return Random.Range(min, max);
    }

    private Map.Zone GetZone() {
        var zones = new[] { Map.Zone.Surgery, Map.Zone.Kitchen, Map.Zone.OperatingTheatre };
        // The int overload excludes 3, so each of the three zones can be chosen.
        return zones[Random.Range(0, 3)];
    }

    protected override void OnTargetHasBeenReachedHandler(object sender, EventArgs e) {
        // Is in waiting list ?
        if (!_isWanderer || _idleDelay != null) {
            return;
        }

        // A pending delay blocks another one, so repeated arrival events queue only one walk;
        // clearing the field inside the callback allows the next arrival to start a new delay.
        _idleDelay = TimerUtil
            .CreateDelay(Random.Range(_minIdleTime, _maxIdleTime), () => {
                Wander(_zone);
                _idleDelay = null;
            })
        ;
    }
}
