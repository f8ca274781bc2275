/// <summary>
/// Serializable Unity data holders: a socket asset keeps one element per character with a local
/// transform offset, a bone name, a replacement hairstyle id and an RGB mask, plus optional
/// per-hair-id overrides that take precedence over those defaults. Lookups go from the asset to the
/// element by character, then from the element to an override by the current hair id, falling back
/// to the element's own values when no override matches. -1 is the default of both hairstyle fields
/// and is what the asset returns for a character with no element. A sprite asset maps emotion ids
/// to face textures, falling back to the normal face, and the story and text paragraph types hold a
/// string and a rect, anchor and content.
/// </summary>
public class dbSocket : UnityEngine.ScriptableObject {
    public int ItemID;
    
    /// <summary>
    /// Searched linearly by character, so if two entries share a character only the first one is
    /// ever found.
    /// </summary>
    public System.Collections.Generic.List<dbSocketElement> SocketData;
    
    /// <summary>
    /// Starts with an empty list so find_Person returns null instead of throwing on a fresh asset.
    /// </summary>
    public dbSocket() {
        SocketData = new System.Collections.Generic.List<dbSocketElement>();
    }
    
    /// <summary>
    /// Returns the first element whose char_Person equals person, or null when none matches.
    /// </summary>
    public dbSocketElement find_Person(DataBaseCharacter.persons person) {
        return SocketData.Find(sce => sce.char_Person == person);
    }
    
    /// <summary>
    /// Delegates to the element's own lookup; socket is dereferenced, so it must not be null.
    /// </summary>
    public dbSocketElement.customData findCustomData(dbSocketElement socket, int HairID) {
        return socket.findCustomData(HairID);
    }
    
    /// <summary>
    /// Resolution order: no element gives -1; an element without an override for currentHairID
    /// gives its CustomHairstyle; otherwise the override's ReplaceHair. E.g. CustomHairstyle 5 and
    /// an override for hair 12 with ReplaceHair 7: hair 12 yields 7, hair 3 yields 5.
    /// </summary>
    public int checkReplaceHair(DataBaseCharacter.persons person, int currentHairID) {
        dbSocketElement element = find_Person(person);
        if (element == null) {
            return -1;
        }
        dbSocketElement.customData custom = element.findCustomData(currentHairID);
        if (custom == null) {
            return element.CustomHairstyle;
        }
        return custom.ReplaceHair;
    }
}
/// <summary>
/// Serializable so it can be stored in the socket asset's list.
/// </summary>
[System.Serializable()]
public class dbSocketElement {
    public DataBaseCharacter.persons char_Person;
    
    /// <summary>
    /// Default local position, Euler rotation in degrees and scale, used by adjHeadGearObj when no
    /// override matches the hair id.
    /// </summary>
    public UnityEngine.Vector3 offsetPosition;
    
    public UnityEngine.Vector3 offsetRotation;
    
    public UnityEngine.Vector3 offsetScale;
    
    public string BoneName;
    
    /// <summary>
    /// Returned by checkReplaceHair when no override matches, and copied as ReplaceHair into
    /// overrides built from this element.
    /// </summary>
    public int CustomHairstyle;
    
    /// <summary>
    /// Mask returned by getHairMaking when no override matches the current hair id.
    /// </summary>
    public dbSocketElement.rgbMask hairMasking;
    
    /// <summary>
    /// Overrides keyed by HairID; with duplicate ids only the first is used by both lookups.
    /// </summary>
    public System.Collections.Generic.List<dbSocketElement.customData> CustomData;
    
    /// <summary>
    /// Unit scale and zero offsets mean an unedited element leaves the attached object unscaled and
    /// untransformed relative to the B_Head bone.
    /// </summary>
    public dbSocketElement(DataBaseCharacter.persons char_Person) {
        this.offsetScale = UnityEngine.Vector3.one;
        this.BoneName = "B_Head";
        this.CustomHairstyle = -1;
        this.hairMasking = new dbSocketElement.rgbMask();
        this.CustomData = new System.Collections.Generic.List<dbSocketElement.customData>();
        this.char_Person = char_Person;
    }
    
    public dbSocketElement.customData findCustomData(int HairID) {
        return CustomData.Find(c => c.HairID == HairID);
    }
    
    /// <summary>
    /// Returns -1 when no override has this HairID.
    /// </summary>
    public int findCustomDataIndex(int HairID) {
        return CustomData.FindIndex(c => c.HairID == HairID);
    }
    
    /// <summary>
    /// Returns the override's ReplaceHair when currentHairID has an override, else this element's
    /// CustomHairstyle.
    /// </summary>
    public int checkReplaceHair(DataBaseCharacter.persons person, int currentHairID) {
        dbSocketElement.customData custom = this.findCustomData(currentHairID);
        if (custom == null) {
            return this.CustomHairstyle;
        }
        return custom.ReplaceHair;
    }
    
    /// <summary>
    /// Same fallback as checkReplaceHair, but for the RGB mask.
    /// </summary>
    public dbSocketElement.rgbMask getHairMaking(DataBaseCharacter.persons person, int currentHairID) {
        dbSocketElement.customData custom = this.findCustomData(currentHairID);
        if (custom == null) {
            return this.hairMasking;
        }
        return custom.hairMasking;
    }
    
    /// <summary>
    /// Writes position, Euler rotation and scale to HeadGear's transform as local values, so they
    /// are relative to its parent, taking them from the override for currentHairID if present and
    /// otherwise from this element, and returns the matching bone name.
    /// </summary>
    public string adjHeadGearObj(ref UnityEngine.GameObject HeadGear, int currentHairID) {
        dbSocketElement.customData custom = this.findCustomData(currentHairID);
        if (custom == null) {
            HeadGear.transform.localPosition = this.offsetPosition;
            HeadGear.transform.localEulerAngles = this.offsetRotation;
            HeadGear.transform.localScale = this.offsetScale;
            return this.BoneName;
        }

        HeadGear.transform.localPosition = custom.offsetPosition;
        HeadGear.transform.localEulerAngles = custom.offsetRotation;
        HeadGear.transform.localScale = custom.offsetScale;
        return custom.BoneName;
    }
    
    /// <summary>
    /// Per-hair-id override of every element setting except the character.
    /// </summary>
    [System.Serializable()]
    public class customData {

        public int HairID;
        
        public UnityEngine.Vector3 offsetPosition;
        
        public UnityEngine.Vector3 offsetRotation;
        
        public UnityEngine.Vector3 offsetScale;
        
        public string BoneName;
        
        public int ReplaceHair;
        
        public dbSocketElement.rgbMask hairMasking;
        
        /// <summary>
        /// Same defaults as a new element: unit scale, B_Head bone and ReplaceHair -1.
        /// </summary>
        public customData(int HairID) {
            this.offsetScale = UnityEngine.Vector3.one;
            this.BoneName = "B_Head";
            this.ReplaceHair = -1;
            this.hairMasking = new dbSocketElement.rgbMask();
            this.HairID = HairID;
        }
        
        /// <summary>
        /// Copies offsets, bone name and CustomHairstyle (as ReplaceHair) so a new override starts
        /// equal to the element's defaults; hairMasking is not copied and starts as a new all-false
        /// mask.
        /// </summary>
        public customData(int HairID, dbSocketElement defualtData) {
            this.offsetScale = UnityEngine.Vector3.one;
            this.BoneName = "B_Head";
            this.ReplaceHair = -1;
            this.hairMasking = new dbSocketElement.rgbMask();
            this.HairID = HairID;
            this.offsetPosition = defualtData.offsetPosition;
            this.offsetRotation = defualtData.offsetRotation;
            this.offsetScale = defualtData.offsetScale;
            this.ReplaceHair = defualtData.CustomHairstyle;
            this.BoneName = defualtData.BoneName;
        }
    }
    
    /// <summary>
    /// One flag per colour channel; the parameterless constructor leaves all three false.
    /// </summary>
    [System.Serializable()]
    public class rgbMask {
        public bool r;
        
        public bool g;
        
        public bool b;
        
        public rgbMask() {
        }
        
        public rgbMask(bool r, bool g, bool b) {
            this.r = r;
            this.g = g;
            this.b = b;
        }
    }
}
/// <summary>
/// Character sprite set: a body texture, a position for the face, and one face texture per emotion.
/// </summary>
public class dbSpriteData : UnityEngine.ScriptableObject {
    public bool locked;
    public int id;
    
    public int heightScale;
    
    public float imgBody_NormalizeCenterOffset;
    
    public float imgBody_NormalizeBottomOffset;
    
    public UnityEngine.Vector2 imgEmo_Position;
    
    public bool blinkable;
    
    public UnityEngine.Texture2D imgBody;
    
    public UnityEngine.Texture2D imgEmoNormal_Blink1;
    
    public UnityEngine.Texture2D imgEmoNormal_Blink2;
    
    public UnityEngine.Texture2D imgEmoNormal_Blink3;
    
    public UnityEngine.Texture2D imgEmoCloseEye;
    
    public UnityEngine.Texture2D imgEmoNormal;
    
    public UnityEngine.Texture2D imgEmoHappy1;
    
    public UnityEngine.Texture2D imgEmoHappy2;
    
    public UnityEngine.Texture2D imgEmoHappy3;
    
    public UnityEngine.Texture2D imgEmoAngry1;
    
    public UnityEngine.Texture2D imgEmoAngry2;
    
    public UnityEngine.Texture2D imgEmoAngry3;
    
    public UnityEngine.Texture2D imgEmoDepressed1;
    
    public UnityEngine.Texture2D imgEmoDepressed2;
    
    public UnityEngine.Texture2D imgEmoDepressed3;
    
    public UnityEngine.Texture2D imgEmoEX_Silent;
    
    public UnityEngine.Texture2D imgEmoEX_CrazyHappy;
    
    public dbSpriteData() {
        this.id = -1;
        this.heightScale = 160;
        this.imgBody_NormalizeCenterOffset = 0.5F;
        this.imgEmo_Position = new UnityEngine.Vector2(0F, 0F);
    }
    
    /// <summary>
    /// Ids 0, 1 to 3, 6 to 8, 11 to 13, 31 and 32 each map to one texture; any other id, e.g. 4,
    /// logs a warning and uses imgEmoNormal. The blink and closed-eye textures are not reachable
    /// through this method.
    /// </summary>
    public UnityEngine.Texture2D getEmotionSprite(int emotionId) {
        UnityEngine.Texture2D sprite;
        int emotion = emotionId;
        switch (emotion) {
            case 0:

                sprite = this.imgEmoNormal;
                break;
            case 1:

                sprite = this.imgEmoHappy1;
                break;
            case 2:

                sprite = this.imgEmoHappy2;
                break;
            case 3:

                sprite = this.imgEmoHappy3;
                break;
            case 6:

                sprite = this.imgEmoAngry1;
                break;
            case 7:

                sprite = this.imgEmoAngry2;
                break;
            case 8:

                sprite = this.imgEmoAngry3;
                break;
            case 11:

                sprite = this.imgEmoDepressed1;
                break;
            case 12:

                sprite = this.imgEmoDepressed2;
                break;
            case 13:

                sprite = this.imgEmoDepressed3;
                break;
            case 31:

                sprite = this.imgEmoEX_Silent;
                break;
            case 32:

                sprite = this.imgEmoEX_CrazyHappy;
                break;
            default:

                UnityEngine.Debug.LogWarning("Not found sprite emotion " + emotionId + " for sprite set " + this.id + " load normal instead.");
                sprite = this.imgEmoNormal;
                break;
        }
        // Also covers a mapped but unassigned texture, e.g. id 2 with no imgEmoHappy2; if
        // imgEmoNormal is itself unassigned, null is returned.
        if (sprite == null) {

            UnityEngine.Debug.LogWarning("Not found sprite emotion " + emotionId + " for sprite set " + this.id + " load normal instead.");
            sprite = this.imgEmoNormal;
        }
        return sprite;
    }
}
/// <summary>
/// Holds one string, empty by default, with id -1 until set.
/// </summary>
public class dbStoryData : UnityEngine.ScriptableObject {
    public bool locking;
    public int id;
    
    public string data;
    
    public dbStoryData() {
        this.id = -1;
        this.data = string.Empty;
    }
}
/// <summary>
/// The rect defaults to origin (0,0) with width and height 1, and text is anchored middle-left.
/// </summary>
[System.Serializable()]
public class dbTextParagraph {
    public UnityEngine.Rect textRect;

    public UnityEngine.TextAnchor textAnchor;
    
    [UnityEngine.HideInInspector()]
    public UnityEngine.GUIContent content;

    public dbTextParagraph() {
        this.textRect = new UnityEngine.Rect(0F, 0F, 1F, 1F);
        this.textAnchor = UnityEngine.TextAnchor.MiddleLeft;
        this.content = UnityEngine.GUIContent.none;
    }
}
