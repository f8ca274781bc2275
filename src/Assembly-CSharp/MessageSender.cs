/*
 * Relays this object's trigger enter and exit events to a chosen component by calling the
 * configured method names on it through SendMessage.
 */
using UnityEngine;

public class MessageSender : MonoBehaviour
{
	public Component targetComponent;

	public string methodNameOnEnter;

	public string methodNameOnExit;

	private void OnTriggerEnter(Collider enterCollider)
	{
		if (this.targetComponent != null)
		{
			// DontRequireReceiver means no error is raised when the target has no method by that
			// name, and a null target skips the call entirely.
			this.targetComponent.SendMessage(this.methodNameOnEnter, enterCollider, SendMessageOptions.DontRequireReceiver);
		}
	}

	private void OnTriggerExit(Collider exitCollider)
	{
		if (this.targetComponent != null)
		{
			this.targetComponent.SendMessage(this.methodNameOnExit, exitCollider, SendMessageOptions.DontRequireReceiver);
		}
	}
}
