/*
 * A serializable pair of interaction blocks, one for the player and one for AI characters,
 * assigned in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class InteractionExchange
{
  [SerializeField] InteractionBlock playerInteraction;
  [SerializeField] InteractionBlock aiInteraction;

  public InteractionBlock PlayerInteraction => playerInteraction;
  public InteractionBlock AiInteraction => aiInteraction;
}
