/*
 * Publishes the model from Game.Model as a static property on Start, raises ModelReady with it,
 * and clears it on destroy.
 */
using System;
using ZENTEVO.Model;
using UnityEngine;

public class Main : MonoBehaviour
{
    public static global::ZENTEVO.Model.Game Game { get; private set; }
    public static event EventHandler<global::ZENTEVO.Model.Game> ModelReady;

    public void Start()
    {
        // global:: reaches the Game class hidden here by this property.
        Game = global::Game.Model;
        ModelReady?.Invoke(this, Game);
    }

    public void OnDestroy()
    {
        Game = null;
    }
}
