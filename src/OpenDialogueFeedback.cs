/*
 * When active, spawns the dialogue bubble prefab and initializes it with the configured offset,
 * sentence and duration, attached to the owner's Interactable transform.
 */
using MoreMountains.Feedbacks;
using UnityEngine;

[FeedbackPath("PanikImSpital/Open dialogue")]
public class OpenDialogueFeedback : MMFeedback
{
    public DialogueBubble _bubble;
    public float _duration;
    public string _sentence;
    public Vector2 _offset;
    
    protected override void CustomPlayFeedback(Vector3 position, float feedbacksIntensity = 1)
    {
        if (Active)
        {
            Interactable interactable = Owner.GetComponent<Interactable>();
            
            // Does nothing when the owner has no Interactable.
            if (interactable != null)
            {
                DialogueBubble bubble = Instantiate(_bubble);
				
                bubble.Initialize(_offset, interactable.transform, _sentence, _duration);
            }
        }
    }
}
