/*
 * Holds the default mail text in two Contents objects with the same ten fields, one for subjects
 * and one for bodies. Each kind of mail reads its subject and its body from the same-named field
 * in each object. GetData fills both objects with fixed English strings.
 */
using System;

[Serializable]
public class ConfigMail
{
    public string group;
        
    [Serializable]
    public class Contents
    {
        // Default subject
        public string questReward;
        public string friendRequest;
        public string guildInvite;
        public string shopBuyToken;
        public string shopBuyBeru;
        public string shopBuyItem;
        public string shopBuyInventorySlot;
        public string shopBuyCharacterSlot;
        public string soloRankReward;
        public string guildRankReward;

        /// <summary>
        /// Every field starts empty rather than null, so a Contents used without GetData still
        /// yields strings.
        /// </summary>
        public Contents()
        {
            questReward = string.Empty;
            friendRequest = string.Empty;
            guildInvite = string.Empty;
            shopBuyToken = string.Empty;
            shopBuyBeru = string.Empty;
            shopBuyItem = string.Empty;
            shopBuyInventorySlot = string.Empty;
            shopBuyCharacterSlot = string.Empty;
            soloRankReward = string.Empty;
            guildRankReward = string.Empty;
        }
    }
    public Contents subject;
    public Contents content;
        
    // constructor
    public ConfigMail()
    {
        group = "mail";
        // These are two separate instances, so setting a subject field never changes the matching
        // body field.
        subject = new Contents();
        content = new Contents();
    }
        
    public static ConfigMail GetData()
    {
        // Each call returns a fresh instance, so changes a caller makes to the returned fields do
        // not carry over to later calls.
        ConfigMail result = new ConfigMail();
            
        // Defult mail Subject
        result.subject.questReward = "You have a new Quest Reward";
        result.subject.friendRequest = "You have a new friend request";
        result.subject.guildInvite = "You have a new guild invitation";
        result.subject.shopBuyToken = "Purchased Tokens from Shop";
        result.subject.shopBuyBeru = "Purchased Beru from Shop";
        result.subject.shopBuyItem = "Purchased items from Shop";
        result.subject.shopBuyInventorySlot = "Purchased Inventory Slot";
        result.subject.shopBuyCharacterSlot = "Purchased Character Slot";
        result.subject.soloRankReward = "Solo Ranker Rewards";
        result.subject.guildRankReward = "Guild Ranker Rewards";

        // Default mail Contents
        result.content.questReward = "You have completed a quest! These are your rewards for completing it!";
        result.content.friendRequest = "Nice to meet you! Thanks for helping out, can we become good friends?";
        // Bracketed markers such as [GuildName], [token], [beru], [slot] and [rank] are stored as
        // literal text; nothing in this class replaces them.
        result.content.guildInvite = "Come join us in the guild [GuildName]! There's many benefits waiting for you inside!";
        result.content.shopBuyToken = "Thanks for purchasing [token] Tokens from the Premium Shop. Hope they will help you in your adventure.";
        result.content.shopBuyBeru = "Thanks for purchasing [beru] Beru from the Premium Shop. Hope they will help you in your adventure.";
        result.content.shopBuyItem = "Thanks for purchasing from the Premium Shop. Hope they will help you in your adventure.";
        result.content.shopBuyInventorySlot = "Thanks for purchasing Inventory Slot x[slot] Hope they will help you in your adventure.";
        // Unlike the inventory slot text, this body has a fixed x1 and no [slot] marker.
        result.content.shopBuyCharacterSlot = "Thanks for purchasing Character Slot x1 Hope they will help you in your adventure.";
        // Each of the two ranker bodies carries three markers, [rank], [token] and [beru], in that
        // order.
        result.content.soloRankReward = "You have competed in the recent solo ranking and have obtained [rank]. Your rewards are [token] tokens and [beru] Beru!";
        result.content.guildRankReward = "Your guild have competed in the recent rankings and have obtained [rank]. Your rewards are [token] tokens and [beru] Beru!";

        return result;
    }
}
