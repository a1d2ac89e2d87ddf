/*
 * Keeps a lazily created singleton list of enabled Interactables. Register creates the system on
 * first use, Remove never does, and GetClosestOrDefault returns the nearest usable one within a
 * radius.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class InteractionSystem : MonoBehaviour
{
    private IList<Interactable> _interactables;
    private static InteractionSystem _instance;

    private static InteractionSystem Instance
    {
        get
        {
            if (_instance == null)
            {
                // Created as a new GameObject on first access; Initialize is called by hand
                // because the list is not built in Awake.
                _instance = new GameObject("InteractionSystem").AddComponent<InteractionSystem>();
                _instance.Initialize();
            }
            return _instance;
        }
    }
    
    private void Initialize()
    {
        _interactables = new List<Interactable>();
    }

    public static void Register(Interactable interactable)
    {
        Instance._Register(interactable);
    }
    
    private void _Register(Interactable interactable)
    {
        // A second registration of the same object adds it twice, and each Remove takes out one
        // entry.
        _interactables.Add(interactable);
    }

    public static void Remove(Interactable interactable)
    {
        // Skips when no system exists, so a removal never creates one.
        if (_instance != null)
        {
            Instance._Remove(interactable);
        }
    }
    
    private void _Remove(Interactable interactable)
    {
        _interactables.Remove(interactable);
    }

    public static Interactable GetClosestOrDefault(Vector2 position, float radius)
    {
        return Instance._GetClosestOrDefault(position, radius);
    }

    private Interactable _GetClosestOrDefault(Vector2 position, float radius)
    {
        // Only entries whose CanInteract is true are considered. With radius 2 and candidates at
        // 1.5 and 0.5, both pass and the one at 0.5 is returned; on equal distances the
        // earlier-registered entry wins because OrderBy is stable.
        return _interactables
            .Where(i => i.CanInteract() && Vector2.Distance(i.Center, position) <= radius)
            .OrderBy(i => Vector2.Distance(i.Center, position))
            .FirstOrDefault();
    }
}
