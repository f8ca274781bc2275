/*
 * Item prices plus an int used as 32 boolean flags, read and written by bit index.
 */
using System;
using UnityEngine;

public class DataBaseItem : DataBase
{
    public int buyPrice;
    public int sellPrice;
    public int tokenPrice;

    public int Flags;

    public DataBaseItem()
    {
        buyPrice = 1;
        sellPrice = 1;
        tokenPrice = 1;
    }

    /// <summary>
    /// Index 3 tests mask 8. C# uses only the low five bits of the shift count, so index 32 acts
    /// like 0.
    /// </summary>
    public bool getFlagValue(int index)
    {
        return ((this.Flags & (1 << (index)))) == (1 << (index));
    }

    public void setFlagValue(int index, bool value)
    {
        if (value)
        {
            this.Flags |= (1 << index);
        }
        else
        {
            this.Flags &= ~(1 << index);
        }
    }
}
