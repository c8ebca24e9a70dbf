/*
 * Empty property attribute, a marker with no data or behavior of its own.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{
}
