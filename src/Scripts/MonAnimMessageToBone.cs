/*
 * Lets an animation event send one message to several transforms. SendMsg acts only when its ID
 * matches MsgID, so several copies on one object can each answer a different ID. SendMsgType
 * chooses which payload field, if any, goes with the method name Msg sent to every entry of
 * SendMsgTranform.
 */
using UnityEngine;

public class MonAnimMessageToBone : MonoBehaviour {
    public Transform[] SendMsgTranform;
    public bool MoveToParent;

    /// <summary>
    /// Null sends the message with no argument; every other value pairs with the Msg field of that
    /// type, so Vector3 sends MsgV3.
    /// </summary>
    public enum MsgType { Null = -1, Boolean, Integer, Float, String, Color, Vector2, Vector3, Vector4 }
    public MsgType SendMsgType;

    public int MsgID;
    public string Msg;
    public bool MsgBool;
    public int MsgInt;
    public float MsgFloat;
    public string MsgString;
    public Color MsgColor;
    public Vector2 MsgV2;
    public Vector3 MsgV3;
    public Vector4 MsgV4;

	void Start () {
	
	}
	
	void Update () {
	
	}

    /// <summary>
    /// A non-matching SendID does nothing; SendMessage calls the method named Msg on the components
    /// of each target's GameObject.
    /// </summary>
    public void SendMsg(int SendID) {
        if (SendID == MsgID) {
            switch (SendMsgType) {
                case MsgType.Null:
                    ExMethode.ForEach_(SendMsgTranform, T => T.SendMessage(Msg));
                    break;
                case MsgType.Boolean:
                    ExMethode.ForEach_(SendMsgTranform, T => T.SendMessage(Msg, MsgBool));
                    break;
                case MsgType.Integer:
                    ExMethode.ForEach_(SendMsgTranform, T => T.SendMessage(Msg, MsgInt));
                    break;
                case MsgType.Float:
                    ExMethode.ForEach_(SendMsgTranform, T => T.SendMessage(Msg, MsgFloat));
                    break;
                case MsgType.String:
                    ExMethode.ForEach_(SendMsgTranform, T => T.SendMessage(Msg, MsgString));
                    break;
                case MsgType.Color:
                    ExMethode.ForEach_(SendMsgTranform, T => T.SendMessage(Msg, MsgColor));
                    break;
                case MsgType.Vector2:
                    ExMethode.ForEach_(SendMsgTranform, T => T.SendMessage(Msg, MsgV2));
                    break;
                case MsgType.Vector3:
                    ExMethode.ForEach_(SendMsgTranform, T => T.SendMessage(Msg, MsgV3));
                    break;
                case MsgType.Vector4:
                    ExMethode.ForEach_(SendMsgTranform, T => T.SendMessage(Msg, MsgV4));
                    break;
            }
        }
    }
}
