/*
 * Produces wrapping ids: GenerateId returns currentId+1, or 0 once that would exceed maxValue, so
 * (10, 10) gives 0.
 */
using UnityEngine;

public class Callback
{
    public Callback()
    {

    }

    #region Generate Callback id
    public static int GenerateId(int currentId, int maxValue)
    {
        if (currentId+1 > maxValue)
        {   return 0;   }
        else
        {   return currentId+1; }
    }
    #endregion
}
