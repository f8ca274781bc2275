/*
 * Empty Unity component whose only content is its entry in the Add Component menu.
 */
using System;
using UnityEngine;

[AddComponentMenu("Blast Breaker/Environment/Sky")]
public class Sky : MonoBehaviour
{
}
