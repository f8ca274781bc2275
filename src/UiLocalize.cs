/*
 * On Start, sets each listed Text to the string found under its tag in the localization loaded for
 * its group.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class UILocalize : MonoBehaviour
{
    [Serializable]
    public class UILocalizeElement
    {
        public Text uiText;
        public string group = string.Empty;
        public string tag = string.Empty;
    }

    public List<UILocalizeElement> uiLocalizeElement = new List<UILocalizeElement>();

    void Start()
    {
        initialize();
    }

    public void initialize()
    {
        LocalizeManager localize;

        for (int i = 0; i < uiLocalizeElement.Count; i++)
        {
            // The group is loaded again for every element, so elements that share a group each
            // make their own loadLocalize call.
            localize = ClientManager.loadLocalize(uiLocalizeElement[i].group);
            uiLocalizeElement[i].uiText.text = localize.getText(uiLocalizeElement[i].tag);
        }
    }
}
