/*
 * Base class for UI views. Initialize stores the command handler that ExecuteCommand uses and
 * prepares the show and hide feedbacks. Enable activates the object and plays the show feedback,
 * and Disable plays the hide feedback or, if none is assigned, deactivates the object.
 */
using ZENTEVO.Model;
using MoreMountains.Feedbacks;
using UnityEngine;

public abstract class UIView : UIModelSubscriber
{
	[SerializeField] protected MMFeedbacks _showFeedbacks;
	[SerializeField] protected MMFeedbacks _hideFeedbacks;
	
	private CommandHandler _commandHandler;

	public bool IsEnabled { get; private set; }

	public virtual void Initialize(CommandHandler commandHandler)
	{
		_commandHandler = commandHandler;

		_showFeedbacks?.Initialization();
		_hideFeedbacks?.Initialization();
	}

	public virtual void Enable()
	{
		gameObject.SetActive(true);
		_showFeedbacks?.PlayFeedbacks();
		IsEnabled = true;
	}

	public virtual void Disable()
	{
		// With hide feedbacks assigned, the object is not deactivated here.
		if (_hideFeedbacks != null)
		{
			_hideFeedbacks?.PlayFeedbacks();
		}
		else
		{
			gameObject.SetActive(false);
		}
		IsEnabled = false;
	}

	public virtual void Cancel() { }

	protected virtual void ExecuteCommand(IGameCommand command)
	{
		// Initialize must have run before any command is executed.
		_commandHandler.Execute(command);
	}
}
