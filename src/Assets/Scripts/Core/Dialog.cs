/*
 * Builds an NPC conversation from Client data and steps through its lines. iniDialog picks a list
 * of line ids from a dialog group and creates a subDialogs for each line. It then parses optional
 * choice and event parameters into arrays indexed alongside the lines or choices. nextDialog moves
 * current forward and keeps ActiveDialog, PrevDialog, endFlag, choiceFlag and eventFlag in step,
 * so callers read those fields after each call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;

public class Dialog
{
    #region Variable(s)
    /// <summary>
    /// One portrait slot of a line: the speaking NPC, its emotion, the sprite data asset and an
    /// extra flag read from the optional ext key.
    /// </summary>
    public class SpriteManage
    {
        public enum SpritePos
        {   L = 0,
            R = 3,
        }

        public int Npc_ID;
        public int Sprite_ID;
        public int Emotion;
        public dbSpriteData Data;
        public int Ext;

        public SpriteManage(Hashtable data)
        {
            // Numbers in the table are stored as double, hence the double cast before int; a
            // negative emo marks the slot as unused.
            Emotion = (int)(double)data["emo"];

            if (Emotion >= 0)
            {   
                // Drops the first three characters of the npc value and parses the rest; a
                // negative id stands for the player and is replaced by Player.type.
                Npc_ID = System.Convert.ToInt32(data["npc"].ToString().Substring(3));
                Npc_ID  = (Npc_ID < 0) ? (int)Player.type : Npc_ID;
                Sprite_ID = (int)(double)Client.getNPCData(Npc_ID)["sprite"];

                // Sprite ids below 10000 come from the character folder and the rest from the NPC
                // folder, both padded to five digits: 42 gives dbSpriteCha00042.
                if (Sprite_ID < 10000)
                {   
                    string texName = "dbSpriteCha"+ string.Format("{0:00000}", Sprite_ID);
                    Data = AssetBundleLoader.LoadBundle<dbSpriteData>("bb_ui_spr.unity3d", texName, "Assets/Bundles/GUI/Sprites/Cha_Data/" + texName + ".asset") as dbSpriteData;
                }
                else
                {   
                    string texName = "dbSpriteNPC" + string.Format("{0:00000}", Sprite_ID);
                    Data = AssetBundleLoader.LoadBundle<dbSpriteData>("bb_ui_spr.unity3d", texName, "Assets/Bundles/GUI/Sprites/NPC_Data/" + texName + ".asset") as dbSpriteData;
                }
                if (data == null)
                {   
                    Npc_ID = -1;
                    Emotion = -1;
                }
            }
            else
            {   Npc_ID = -1;
                Emotion = -1;
                Data = null;    
            }

            // Ext is set only through the ext key; the owning subDialogs shows the NPC's uk name
            // instead of its normal name when Ext is 1.
            ExMethode.ContainKeyDo(data, "ext", delegate (Hashtable d, string s)
            {
                Ext = (int)(double)d[s];
            });
        }

        public SpriteManage()
        {   Npc_ID = -1;
            Emotion = -1; 
            Data = null;    }

        void beh(Hashtable d, string s)
        {
            Ext = (int)(double)d[s];
        }

    }

    public string title;
    public int tilteId;
    public int current;

    /// <summary>
    /// Craft is pinned to 20, so the following members take 21 to 26, from Mailbox at 21 through
    /// PVP at 26.
    /// </summary>
    public enum ChoiceType
    {
        none,
        QuestAvailable,
        QuestProgress,
        QuestReward,
        ShopBuying,
        ShopSelling,
        AddReleaser,
        AddElement,
        AddUpgrade,
        ItemExtract,
        ItemForge,
        Storage,
        Auction,
        Craft = 20,
        Mailbox,
        Stamping,
        Exchange,
        Repair,
        Voucher,
        PVP
    }
    #endregion

    public class subDialogs
    {
        public string Name;
        public int activeSprite;
        public string Script;
        /// <summary>
        /// Static, so it is shared by all lines; each getScript call replaces it with the current
        /// line's comma-split custom text, or null.
        /// </summary>
        private static string[] customText;
        public AudioClip Sound;
        public bool isSoundEnd;
        private string[] tempSoundData;
        private string tempSData;
        public SpriteManage[] Sprite;
        public List<int> SpriteUse;

        /// <summary>
        /// nCustomText is split on commas, and an empty string gives null. If the DebugMode key is
        /// present, the text field is used literally instead of as a script id.
        /// </summary>
        public subDialogs(Hashtable data, string nCustomText, int subDialogId)
        {
            Sprite = new SpriteManage[4];
            SpriteUse = new List<int>();
            Script = getScript(data["text"].ToString(), (nCustomText != string.Empty) ? nCustomText.Split(',') : null, data.ContainsKey("DebugMode"));
            // Each sprite entry's pos is both the slot index (0 to 3) and a SpriteUse entry, and
            // the s0 entry's pos becomes the active slot; a repeated pos overwrites that slot.
            if (data.ContainsKey("sprite")&&data["sprite"] is Hashtable)
            {   activeSprite = (int)(double)((data["sprite"] as Hashtable)["s0"] as Hashtable)["pos"];
                foreach (DictionaryEntry item in (data["sprite"] as Hashtable))
                {
                    SpriteUse.Add((int)(double)(item.Value as Hashtable)["pos"]);
                    Sprite[(int)(double)(item.Value as Hashtable)["pos"]] = new SpriteManage((data["sprite"] as Hashtable)[item.Key] as Hashtable);
                }
                // Fills every slot the table did not name, so Sprite never holds null.
                for (int i = 0; i < 4; i++)
                {   if (!SpriteUse.Contains(i))
                    {   Sprite[i] = new SpriteManage();     }
                }
            } else
            {   for (int i = 0; i < 4; i++)
                {   activeSprite = -1; 
                    Sprite[i] = new SpriteManage();  }
            }

            // With no active slot the name is blank; otherwise it comes from the name field, using
            // the uk name when the active slot's Ext is 1.
            if (activeSprite == -1)
            {
                Name = string.Empty;
            } else
            {
                Name = getName(data["name"].ToString(),(Sprite[activeSprite].Ext==1));
            }

            // The sound field is a comma-separated list of clip names, and a leading asterisk sets
            // isSoundEnd and is stripped. For "*a,b", isSoundEnd is true and a or b is picked,
            // because an int Random.Range excludes its upper bound.
            isSoundEnd = data["sound"].ToString().StartsWith("*");
            tempSoundData = data["sound"].ToString().Split(',');
            if(isSoundEnd)
                tempSoundData[0] = tempSoundData[0].Substring(1);
            tempSData = tempSoundData[UnityEngine.Random.Range(0, tempSoundData.Length)];
            Sound = Client.getDialogVoice(getNameID(data["name"].ToString()), tempSData);
        }

        public subDialogs()
        {   Sprite = new SpriteManage[4];
            SpriteUse = new List<int>();
            Name = string.Empty;
            Script = string.Empty;
            activeSprite = -1;
            for(int i = 0; i < 4; i++)
            {   Sprite[i] = new SpriteManage();     } }


        /// <summary>
        /// Wraps plain text such as a choice title: the text passes through ReplaceContent and all
        /// sprite slots are empty.
        /// </summary>
        public subDialogs(string rexData)
        {   Sprite = new SpriteManage[4];
            SpriteUse = new List<int>();
            Name = string.Empty;
            Script = ReplaceContent(rexData, true);
            activeSprite = -1;
            for (int i = 0; i < 4; i++)
            { Sprite[i] = new SpriteManage(); } }

        string getName(string nameData, bool useUkName)
        {
            int id = Convert.ToInt32(nameData.Substring(3));
            return (id < 0) ? Player.Name : (!useUkName) ? Client.getNPCLocalizeData(id)["name"].ToString() : Client.getNPCLocalizeData(id)["uk"].ToString();
        }

        int getNameID(string nameData)
        {
            return Convert.ToInt32(nameData.Substring(3));
        }

        /// <summary>
        /// Outside debug mode, the first character of the text field is dropped and the rest is
        /// parsed as a localized script id.
        /// </summary>
        string getScript(string textData, string[] nCustomText, bool DebugMode)
        {   customText = nCustomText;
            if (!DebugMode)
            {   return ReplaceContent(Client.getDialogScriptLocalizeData(Convert.ToInt32(textData.Substring(1))), true);    }
            else
            {   return ReplaceContent(textData, true); }  }

        string getChoices(string c)
        {   return Client.getDialogTitleLocalizeData(Convert.ToInt32(c));   }


        public static string ReplaceContent(string Content, bool assignTag)
        {
            return Content;
        }

         /// <summary>
         /// Returns the active slot's NPC id: -1 for an empty slot, or Player.type when the npc
         /// value was negative.
         /// </summary>
         public int getTalkerID()
        {
            return Sprite[activeSprite].Npc_ID;
        }
    }
    
    public static Regex regexObj = new Regex(@"\[ *([0-9]+) *: *([0-9]+) *\]");
    public subDialogs ActiveDialog;
    public subDialogs PrevDialog;
    public subDialogs[] subDialog;
    subDialogs TempChoiceRex;

    public string[] Choice;
    public ChoiceType[] ChoiceIcon;
    public int[] ChoiceId;
    public int NpcId;
    public int GroupId;
    bool haveChoice { get { return Choice != null && Choice.Length > 0; } }
    public bool endFlag;
    public bool choiceFlag;
    public bool eventFlag;
    public bool[] eventDialog;
    public bool isPlayerAutoDialogue;
    public bool isMovable;

    #region function(s)
    public Dialog(int nNpcId, int newDialogSetId, string newDialogSetParameter, string newEventParameter, string customParameter, int ext, bool isPlayerAutoDialogue, bool isMovable)
    {
        ActiveDialog = new subDialogs();
        PrevDialog = new subDialogs();
        iniDialog(nNpcId, newDialogSetId, newDialogSetParameter, newEventParameter, customParameter, ext, isPlayerAutoDialogue, isMovable);
    }

    /// <summary>
    /// Maps the one-letter code after # in a choice entry to its icon; any other string gives none.
    /// For "105#Q", the icon is QuestAvailable.
    /// </summary>
    public ChoiceType getChoiceType(string s)
    {
        switch (s)
        {
            case "Q":
                return ChoiceType.QuestAvailable;
            case "P":
                return ChoiceType.QuestProgress;
            case "W":
                return ChoiceType.QuestReward;
            case "B":
                return ChoiceType.ShopBuying;
            case "S":
                return ChoiceType.ShopSelling;
            case "R":
                return ChoiceType.AddReleaser;
            case "E":
                return ChoiceType.AddElement;
            case "A":
                return ChoiceType.AddUpgrade;
            case "X":
                return ChoiceType.ItemExtract;
            case "G":
                return ChoiceType.ItemForge;
            case "T":
                return ChoiceType.Storage;
            case "C":
                return ChoiceType.Auction;
            case "F":
                return ChoiceType.Craft;
            case "M":
                return ChoiceType.Mailbox;
            case "I":
                return ChoiceType.Stamping;
            case "H":
                return ChoiceType.Exchange;
            case "V":
                return ChoiceType.PVP;
            case "Z":
                return ChoiceType.Repair;
            case "O":
                return ChoiceType.Voucher;
            default:
                return ChoiceType.none;
        }
    }

    public void iniDialog(int nNpcId, int newDialogSetId, string newDialogSetParameter, string newEventParameter, string customParameter, int ext, bool newPlayerAutoDialogue, bool newMovable)
    {
        
        Hashtable dialogSetData = Client.getDialogGroupData(newDialogSetId);
        this.GroupId = newDialogSetId;
        string[] s;
        // ext selects the line list: -10 uses fail, any other negative value uses sub, and a
        // non-negative value is appended to sub, so ext 2 reads sub2. The first character of each
        // entry is dropped before its dialog id is parsed.
        if (ext == -10)
        {   s = (dialogSetData["fail"] as ArrayList).ToArray(typeof(string)) as string[];    }
        else if (ext < 0)
        {s = (dialogSetData["sub"] as ArrayList).ToArray(typeof(string)) as string[];    }
        else
        {   s = (dialogSetData["sub"+ext] as ArrayList).ToArray(typeof(string)) as string[]; }
        this.subDialog = new subDialogs[s.Length];
        string[] customTextRex = customParameter.Split('#');

        // Custom texts are '#'-separated, one per line, and apply only when their count equals the
        // number of lines; otherwise no line gets any. With three lines, "a,b#c#d" gives the first
        // line a and b.
        if (customParameter!= string.Empty&&customTextRex.Length==subDialog.Length)
        {
            for (int i = 0; i < subDialog.Length; i++)
            {
                subDialog[i] = new subDialogs(Client.getDialogData(Convert.ToInt32(s[i].Substring(1))), customTextRex[i], Convert.ToInt32(s[i].Substring(1)));
            }
        } else
        {
            for (int i = 0; i < subDialog.Length; i++)
            {
                subDialog[i] = new subDialogs(Client.getDialogData(Convert.ToInt32(s[i].Substring(1))), string.Empty, Convert.ToInt32(s[i].Substring(1)));
            }
        }

        current = 0;
        ActiveDialog = subDialog[current];
        endFlag = subDialog.Length < 2;
        PrevDialog = null;

        NpcId = nNpcId;
        
        isPlayerAutoDialogue = newPlayerAutoDialogue;
        isMovable = newMovable;

        // Choices are comma-separated entries of the form id or id#code. Each id becomes its
        // localized title, which is then run through ReplaceContent via a subDialogs. Choice,
        // ChoiceId and ChoiceIcon stay aligned by index.
        if (newDialogSetParameter!=string.Empty)
        {
            Choice = newDialogSetParameter.Split(',');
            ChoiceId = new int[Choice.Length];
            ChoiceIcon = new ChoiceType[Choice.Length];
            for (int i = 0; i < Choice.Length; i++)
            {
                if (Choice[i].Contains("#"))
                {
                    ChoiceId[i] = Convert.ToInt32(Choice[i].Split('#')[0]);
                    ChoiceIcon[i] = getChoiceType(Choice[i].Split('#')[1]);
                    Choice[i] = Client.getDialogTitleLocalizeData(ChoiceId[i]);
                }
                else
                {
                    ChoiceId[i] = Convert.ToInt32(Choice[i]);
                    ChoiceIcon[i] = ChoiceType.none;
                    Choice[i] = Client.getDialogTitleLocalizeData(ChoiceId[i]);
                }

                TempChoiceRex = new subDialogs(Choice[i]);
                Choice[i] = TempChoiceRex.Script;

            }
        } else
        {   Choice = null; eventDialog = null;  }

        // Choices show at the start only when the dialog has a single line; otherwise nextDialog
        // raises choiceFlag on the last line.
        choiceFlag = subDialog.Length == 1 && haveChoice;

        // The event parameter lists line indexes: with three lines, "0,2" flags the first and
        // third lines, and indexes outside the range are ignored.
        if (newEventParameter != string.Empty)
        {   List<int> custEvent = new List<int>();
            string[] d = newEventParameter.Split(',');
            for (int i = 0; i < d.Length; i++)
            {   custEvent.Add(Convert.ToInt32(d[i])); }
            eventDialog = new bool[subDialog.Length];
            for (int i = 0; i < eventDialog.Length; i++)
            {   eventDialog[i] = custEvent.Contains(i); if (eventDialog[i]){  } 
            }
        } else
        { eventDialog = new bool[subDialog.Length];
            for (int i = 0; i < eventDialog.Length; i++)
            {   eventDialog[i] = false;  } 
        }

        eventFlag = eventDialog[0];
    }

    /// <summary>
    /// Advances one line and refreshes the flags. With three lines, 0 moves to 1 with endFlag
    /// false, and 1 moves to 2 with endFlag true and choiceFlag set if choices exist. From 2 the
    /// index is clamped, so it stays on the last line.
    /// </summary>
    public void nextDialog()
    {
        if (current < subDialog.Length - 2)
        {
            current ++;
            ActiveDialog = subDialog[current];
            PrevDialog = subDialog[current-1];
            endFlag = false;
            choiceFlag = false;
            eventFlag = eventDialog[current];
        } else if (current == subDialog.Length-2)
        {
            current++;
            ActiveDialog = subDialog[current];
            PrevDialog = subDialog[current - 1];
            endFlag = true;
            choiceFlag = haveChoice;
            eventFlag = eventDialog[current];
        } else
        {
            current++;
            current = Mathf.Min(subDialog.Length - 1, current);
            ActiveDialog = subDialog[current];
            PrevDialog = (current > 0) ? subDialog[current - 1] : null;
            endFlag = true;
            choiceFlag = haveChoice;
            eventFlag = eventDialog[current];
        }

    }
    #endregion
}
