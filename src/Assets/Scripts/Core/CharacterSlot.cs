using UnityEngine;
using System.Collections;

/// <summary>
/// Class for character avatar
/// </summary>
public class CharacterSlot
{
    #region Variable(s)
    /// <summary>
    /// Character Avatar's state in side Character Select scene
    /// </summary>
    public enum states
    {   empty                = 0, 
        normal               = 1,
        locked               = 2,
        banned               = 3,
        deletePending        = 4
    }

    /// <summary>
    /// Get/Set avatar's index
    /// </summary>
    public int no;

    /// <summary>
    /// Get/Set avatar's state
    /// </summary>
    public states state;

    /// <summary>
    /// Get/Set pending timer's amout in real sec 
    /// </summary>
    public int pendingTime;

    /// <summary>
    /// Get/Set pending timer's starting point (real time in sec)
    /// </summary>
    public int pendingTimeStart;

    /// <summary>
    /// Get/Set pending timer's finishing point (real time in sec)
    /// </summary>
    public int pendingTimeEnd;

    /// <summary>
    /// Get/Set character's name
    /// </summary>
    public string name;

    /// <summary>
    /// Get/Set character's level
    /// </summary>
    public int level;

    /// <summary>
    /// Character's DataBaseCharacter.list index
    /// </summary>
    public DataBaseCharacter.persons person;

    /// <summary>
    /// Character's class type
    /// </summary>
    public DataBaseCharacter.types type;

    /// <summary>
    /// Character's class type name
    /// </summary>
    public string typeName;

    /// <summary>
    /// Character modeling's eye color paramenter
    /// </summary>
    public int eyeColor;

    /// <summary>
    /// Character modeling's hair style paramenter
    /// </summary>
    public int hairStyle;

    /// <summary>
    /// Character modeling's hair color paramenter
    /// </summary>
    public int hairColor;

    /// <summary>
    /// Get/Set character's equipment avatar array 
    /// </summary>
    public int[] equipId;

    /// <summary>
    /// Character weapon's element type (using when weapon is not equiped. only for avatar graphic)
    /// </summary>
    public Element.types weaponElement;

    /// <summary>
    /// Character state after connection lost or lost by server ( true : invalid state / false : valid state )
    /// </summary>
    public bool reconnectFlag;

    /// <summary>
    /// Avatar's material object based on character's basic modeling setting 
    /// </summary>
    public Material avaMaterial;

    /// <summary>
    /// Avatar's material's texture
    /// </summary>
    public Texture2D avaTexture;
    #endregion

    /// <summary>
    /// Avatar constructor
    /// </summary>
    public CharacterSlot(int   newNo, int  newState, string  newName, int  newLevel, int  newType,
                         int newEyeColor, int newHairStyle, int  newHairColor,
                         int  newWeaponAvatar, int  newArmorAvatar,
                         int newWeapon, int newHead, int  newUpperBody, int  newLowerBody, int  newHands, int  newFoots,
                         int newBangle, int newEarring, int newRing, int newNecklace, int newEtc,
                         Element.types newWeaponElement, int newPendingTime, bool newReconnectFlag)
    {
        // newState is cast to the enum without a range check, so unknown numbers are kept as they
        // are.
        no          = newNo;
        state       = (states)newState;
        pendingTime = newPendingTime;
        // Pending times are whole seconds of real time since startup, floored. A start at 125.7 s
        // becomes 125, and with a pendingTime of 30 the end is 155.
        pendingTimeStart = Mathf.FloorToInt(Time.realtimeSinceStartup);
        pendingTimeEnd = pendingTimeStart + pendingTime;
        name = newName;
        level = newLevel;
        type = (DataBaseCharacter.types)newType;
        // A type of 0 or below skips the localisation lookup and leaves typeName empty. Otherwise
        // the key is padded to four digits: type 12 reads "class0012_name".
        if (newType > 0)
        {
            Hashtable classData = Client.getCharacterLocalizeData(DataBaseCharacter.getPersonByType(type));
            typeName = classData["class" + string.Format("{0:0000}", newType) + "_name"].ToString();
        }
        else
        { typeName = string.Empty; }
        person = DataBaseCharacter.getPersonByType(type);

        eyeColor = newEyeColor;
        hairStyle = newHairStyle;
        hairColor = newHairColor;

        // Fixed 16-slot layout. Index 0 is the weapon avatar and 1 the armor avatar, 2-12 follow
        // the parameter order from newWeapon to newEtc, and 13-15 are filled with -1.
        equipId = new int[]{        newWeaponAvatar, newArmorAvatar,
                                    newWeapon,       newHead,       newUpperBody, newLowerBody, newHands, newFoots,
                                    newBangle,       newEarring,    newRing,      newNecklace,  newEtc, -1, -1, -1 };
        weaponElement   = newWeaponElement;

        reconnectFlag   = newReconnectFlag;

        // Only normal, banned and deletePending slots build a material. For empty and locked slots
        // avaMaterial and avaTexture stay null.
        if (state == CharacterSlot.states.normal || state == CharacterSlot.states.banned || state == CharacterSlot.states.deletePending)
        {
            avaMaterial = Client.getChaClassMaterial(type, hairColor, new Vector4(1f, 0.4427f, 0f, 0.5f));
            avaTexture  = avaMaterial.GetTexture(Client.shaPropId_MainTex) as Texture2D; }
    }

}
