/*
 * PropertyAttribute with no members, used as a marker; it carries no data of its own.
 */
using UnityEngine;

public class extToggleAttribute : PropertyAttribute
{
}
