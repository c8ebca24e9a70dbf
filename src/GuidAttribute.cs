/*
 * Marker attribute that carries no data, used to tag serialized fields for the inspector.
 */
using UnityEngine;

public class GuidAttribute : PropertyAttribute
{
  public GuidAttribute() { }
}
