/*
 * Stores a story as a list of dialogue entries, each carrying a background colour, sprite and
 * image references and a set of on/off effect flags packed into one integer. A static helper maps
 * a character class to a story index.
 */
using UnityEngine;

using System.Collections.Generic;

//##### Database Story ######
[System.Serializable]
[DataBase.Setting("DataBase/Story/", "dbStory{0:0000}", false, 1)]
public class DataBaseStory : DataBase
{
    public List<DialogueData> dialogueData;

    public DataBaseStory()
        : base()
    {
        dialogueData = new List<DialogueData>();
    }


    public static int getStoryIndexByClass(DataBaseCharacter.types classType)
    {
        switch (classType)
        {
            case DataBaseCharacter.types.Swordsman:
                // Swordsman, Archer and Magician map to 0, 1 and 2; any other class falls through
                // to 0.
                return 0;
            case DataBaseCharacter.types.Archer:
                return 1;
            case DataBaseCharacter.types.Magician:
                return 2;
        }

        return 0;
    }


    [System.Serializable]
    public class DialogueData
    {
        public int efxFlags;
        public Color bgColor;
        public int spriteID;
        public int imageID;

        public DialogueData()
        {
            bgColor = Color.black;
            spriteID = -1;
            imageID = -1;
        }


        public bool getFlagValue(int index)
        {
            // Tests one bit; index 3 uses mask 8. C# masks an int shift count to five bits, so
            // index 32 reads the same bit as index 0.
            return (efxFlags & (1 << index)) == (1 << index);
        }
        public void setFlagValue(int index, bool value)
        {
            // True sets the bit with OR; false clears it by ANDing with the inverted mask, leaving
            // every other flag untouched.
            if(value )
                efxFlags |= (1 << index);
            else
                efxFlags  &= ~(1 << index);
        }
    }
}
