/*
 * When any collider enters its trigger, it broadcasts one named message to a list of transforms.
 * It passes at most one argument, and the argument's type is chosen in the Inspector. SendMessage
 * reaches every MonoBehaviour on each target's GameObject that has a method with that name.
 */
using UnityEngine;
[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(Rigidbody))]
public class SkillTrigSendMsg : MonoBehaviour
{
    public enum MsgType
    {
        /// <summary>
        /// Null is -1 and the rest count up from 0, so these integers are the values stored in
        /// serialized data.
        /// </summary>
        Null = -1,
        Boolean,
        Integer,
        Float,
        String,
        Color,
        Vector2,
        Vector3,
        Vector4,
    }
    /// <summary>
    /// Each entry receives the message once per trigger entry, in array order.
    /// </summary>
    public Transform[] SendMsgTranform;
    public string Msg;
    public MsgType SendMsgType;
    public bool MsgBool;
    public int MsgInt;
    public float MsgFloat;
    public string MsgString;
    public Color MsgColor;
    public Vector2 MsgV2;
    public Vector3 MsgV3;
    public Vector4 MsgV4;

    /// <summary>
    /// The entering collider is not checked or forwarded. Any object that enters sends the same
    /// message.
    /// </summary>
    public void OnTriggerEnter(Collider c)
    {
        switch (SendMsgType)
        {
            // With Null, the message is sent with no argument. Each other case passes only the
            // field matching the selected type, and the remaining fields are ignored.
            case MsgType.Null: SendMsgTranform.ForEach_(T => T.SendMessage(Msg)); break;
            case MsgType.Boolean: SendMsgTranform.ForEach_(T => T.SendMessage(Msg, MsgBool)); break;
            case MsgType.Integer: SendMsgTranform.ForEach_(T => T.SendMessage(Msg, MsgInt)); break;
            case MsgType.Float: SendMsgTranform.ForEach_(T => T.SendMessage(Msg, MsgFloat)); break;
            case MsgType.String: SendMsgTranform.ForEach_(T => T.SendMessage(Msg, MsgString)); break;
            case MsgType.Color: SendMsgTranform.ForEach_(T => T.SendMessage(Msg, MsgColor)); break;
            case MsgType.Vector2: SendMsgTranform.ForEach_(T => T.SendMessage(Msg, MsgV2)); break;
            case MsgType.Vector3: SendMsgTranform.ForEach_(T => T.SendMessage(Msg, MsgV3)); break;
            case MsgType.Vector4: SendMsgTranform.ForEach_(T => T.SendMessage(Msg, MsgV4)); break;
        }
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
