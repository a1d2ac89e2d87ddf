/*
 * Value type that carries one GameObject in its controller field.
 */
using UnityEngine;

public struct InteractionContext
{
  public GameObject controller;
}
