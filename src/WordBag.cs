using UnityEngine;

/// <summary>
/// Both Unity callbacks here are empty, so the component adds no behaviour.
/// </summary>
public class WordBag : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
