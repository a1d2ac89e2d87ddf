/*
 * Binds a view to the shared game model: on enable when the model already exists, otherwise when
 * the ModelReady event fires. Subclasses attach their handlers in Subscribe and Unsubscribe.
 * Disabling unbinds and clears the model, so enabling again rebinds.
 */
using ZENTEVO.Model;
using UnityEngine;

public abstract class UIModelSubscriber : MonoBehaviour
{
    protected ZENTEVO.Model.Game _model;

    protected virtual void Awake()
    {
        Main.ModelReady += OnModelReadyHandler;
    }

    public virtual void OnEnable()
    {
        if (Main.Game != null && _model == null)
        {
            SetModel(Main.Game);
        }
    }

    public virtual void OnDisable()
    {
        Unsubscribe();
        _model = null;
    }

    public virtual void OnDestroy()
    {
        Main.ModelReady -= OnModelReadyHandler;
        Unsubscribe();
    }

    public virtual void SetModel(ZENTEVO.Model.Game model)
    {
        _model = model;
        Subscribe();
    }

    protected virtual void Subscribe()
    {
    }

    protected virtual void Unsubscribe()
    {
    }

    protected void OnModelReadyHandler(object sender, ZENTEVO.Model.Game e)
    {
        // The null check on _model prevents binding twice when OnEnable has already set the model.
        if (Main.Game != null && _model == null)
        {
            SetModel(e);
        }
    }
}
