/*
 * Keeps static registries of characters, monsters, NPCs and timeline actors keyed by unique id,
 * and passes incoming rec* events to the matching director; the monster handlers do nothing when
 * the id is not registered. Monster damage events work out a world direction and hit position,
 * then show a floating damage number only when that position passes a main-camera visibility
 * check. Shared helpers spawn hit effects and pick hit sounds. Entries leave the registries
 * through clearUnit_* by instance id, through recNPCRemove, and through a coroutine that drops
 * destroyed NPCs one per pass. clearUnitData resets every registry, and initializeGlobalRootNode
 * rebuilds the scene grouping roots after each scene load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[AddComponentMenu("BlastBreaker/System/Unit")]
public class Unit : MonoBehaviour
{
    public GameObject characterObj;
    /// <summary>
    /// Director per character id, shared by every Unit instance because it is static;
    /// charactersList holds the same ids separately, and clearUnit_Character removes a character
    /// from both.
    /// </summary>
    public static Dictionary<int, ChaDirector> characters;
    /// <summary>
    /// Two teams of 12 slots each; both the static constructor and clearUnitData fill every slot
    /// with -1.
    /// </summary>
    public static int[][] charactersPVPTeam;
    public static List<int> charactersList;
    public GameObject monsterObj;
    public static Dictionary<int, MonDirector> monsters;
    /// <summary>
    /// Both the static constructor and clearUnitData set this to -1.
    /// </summary>
    public static int monsterBossUniqueId;
    public static List<int> monstersList;
    public static Texture2D unitLabelChaIsGMIcon;
    public GameObject npcObj;
    public static Dictionary<int, NpcDirector> npcs;
    public static List<int> npcsList;
    public static Dictionary<int, NpcCommon> npcCommons;
    public static List<int> npcCommonsList;
    public static bool initialized;
    public static Unit main;
    public static Dictionary<string, TimelineActorControl> timelineActors;
    public static List<int> characterRoomsList;
    public static ObjectPool damagePartBreak;
    public static ObjectPool damageMiss;
    public static ObjectPool[] chaEfxPools_MoveMinDust;
    public static ObjectPool[] chaEfxPools_MoveMaxDust;
    public static ObjectPool[] chaEfxPools_LandingDust;
    private static int playCharacterComboEndEfx_PlayTotal = 0;
    private static int playCharacterComboEndEfx_MissTotal = 0;
    /// <summary>
    /// Bounds are inclusive and in screen pixels, and z is ignored, so a point with x equal to
    /// Screen.width and y equal to 0 counts as inside.
    /// </summary>
    private static bool pointInScreen(Vector3 point) {
        return ((((point.x >= 0f) && (point.x <= Screen.width)) && (point.y >= 0f)) && (point.y <= Screen.height));
    }

    public ChaDirector recLobbyCharacter(int nSlot, string nName, int nType, int nEyeCol, int nHairStyle, int nHairCol, int nWeaponAvatar, int nArmorAvatar, int nWeapon, int nHead, int nUpperBody, int nLowerBody, int nHands, int nFoots, int nBangle, int nEarring, int nRing, int nNecklace, int nEtc, int nFairy, int nFaceUpper, int nFaceLower, int nBackpack, Element.types nWeaponElement, int nFlags) {
        return null;
    }

    public ChaDirector loadCustomizeCharacter(DataBaseCharacter.persons nPerson, DataBaseCharacter.types nType, int nEyeCol, int nHairStyle, int nHairCol, int nUpperBody, int nLowerBody, int nHands, int nFoots, int nFairy, int nFaceUpper, int nFaceLower, int nBackpack, int nFlags) {
        return null;
    }

    public void recNewCharacter(DataBaseCharacter.locateTypes nLocateType, int nPosX, int nPosY, int nPosZ, int nId, string nName, int nType, int nEyeCol, int nHairStyle, int nHairCol, int nWeaponAvatar, int nArmorAvatar, int nWeapon, int nHead, int nUpperBody, int nLowerBody, int nHands, int nFoots, int nBangle, int nEarring, int nRing, int nNecklace, int nEtc, int nFairy, int nFaceUpper, int nFaceLower, int nBackpack, Element.types nWeaponElement) {
    }

    public void recNewCharacter(DataBaseCharacter.locateTypes nLocateType, int nPosX, int nPosY, int nPosZ, int nId, string nName, int nTitleId, int nGuildId, string nGuildName, string nAlias, bool nIsGM, int nType, int nEyeCol, int nHairStyle, int nHairCol, int nWeaponAvatar, int nArmorAvatar, int nWeapon, int nHead, int nUpperBody, int nLowerBody, int nHands, int nFoots, int nBangle, int nEarring, int nRing, int nNecklace, int nEtc, int nFairy, int nFaceUpper, int nFaceLower, int nBackpack, Element.types nWeaponElement, int nFlags, int nTeam) {
    }

    public void recCharacterRemove(int characterId, DataBaseCharacter.exitTypes exitType) {
    }

    public void recCharacterAction(int characterId, int newActionId, int chargeTime, int serialNumber, int timeStamp, string targetData) {
    }

    public void recCharacterActionClearChain(int characterId) {
    }

    public void recCharacterActionCharge(int characterId, int newActionId, int serialNumber, int timeStamp) {
    }

    public void recCharacterDamage(int characterId, UnitDirector.types attackerType, int attackerUniqueId, int actionId, float damageScrollDirection, Element.types element, int damagePoint, ClientManager.damagePointTypes damagePointType, bool hurt, int timeStamp, int attackerHitCount, CollisionFlags collisionFlags, int raiseStyle) {
    }

    public void recCharacterDamage(int characterId, float damageScrollDirection, int damagePoint, ClientManager.damagePointTypes damagePointType) {
    }

    public void recCharacterDamageFromAbnormal(int characterId, AbnormalState.states abnormal, int damagePoint, ClientManager.damagePointTypes damagePointType, bool hurt) {
    }

    /// <summary>
    /// Short form that passes a bounceStyle of 1.
    /// </summary>
    public void recCharacterKnock(int characterId, float bounceDirection, bool applyFall, bool applyDead) {
        this.recCharacterKnock(characterId, bounceDirection, applyFall, applyDead, 1);
    }

    public void recCharacterKnock(int characterId, float bounceDirection, bool applyFall, bool applyDead, int bounceStyle) {
    }

    public void recCharacterAwake(int characterId) {
    }

    public void recCharacterAwakeToSavePoint(int characterId, int gateId) {
    }

    /// <summary>
    /// Short form that passes false for refToGlobalFlag and a monster level of 1.
    /// </summary>
    public void recNewMonster(bool isAI, Monster.locateTypes nLocateType, int nPosX, int nPosY, int nPosZ, int monsterUniqueId, int monsterBaseId, string monsterTag, Hashtable customStatusData) {
        this.recNewMonster(isAI, false, nLocateType, nPosX, nPosY, nPosZ, monsterUniqueId, monsterBaseId, monsterTag, customStatusData, 1);
    }

    public void recNewMonster(bool isAI, bool refToGlobalFlag, Monster.locateTypes nLocateType, int nPosX, int nPosY, int nPosZ, int monsterUniqueId, int monsterBaseId, string monsterTag, Hashtable customStatusData, int monsterLevel) {
    }

    /// <summary>
    /// Unknown ids are ignored, so an attack event for a monster that has already been cleared has
    /// no effect.
    /// </summary>
    public void recMonsterAttack(int monsterUniqueId, int attackId, int serialNumber, int timeStamp, string targetData, bool comboFlag) {
        if (monsters.ContainsKey(monsterUniqueId)) {
            monsters[monsterUniqueId].recAttack(attackId, serialNumber, timeStamp, targetData, comboFlag);
        }
    }

    /// <summary>
    /// Only spawns the floating number; the monster's own hit reaction is not driven from here.
    /// </summary>
    public void recMonsterDamage(int monsterUniqueId, float damageScrollDirection, int damagePoint, ClientManager.damagePointTypes damagePointType) {
        if (monsters.ContainsKey(monsterUniqueId)) {
            MonDirector monster = monsters[monsterUniqueId];
            // The scalar multiplies the monster's movement direction, so a value of -1 flips it
            // and 0.5 halves its length.
            Vector3 vector = damageScrollDirection * monster.moveWorldDirection;
            Vector3 vector2 = Effect.getEfxMonsterDamagePos(monster, 0, vector);
            // Either critical kind counts, whether the damage came from a player or from a
            // monster.
            bool critical = (damagePointType == ClientManager.damagePointTypes.playerCriticalDamage) || (damagePointType == ClientManager.damagePointTypes.monsterCriticalDamage);
            // Skips the number entirely when the hit position fails the visibility test against
            // Camera.main, so off-screen hits create no effect object.
            if (CameraControl.visibleOnCamera(Camera.main, 0.25f, 32f, vector2)) {
                Effect.loadEfxDamagePoint(monster.transform, vector2, vector, damagePoint, damagePointType, critical);
            }
        }
    }

    /// <summary>
    /// Same flow as recMonsterDamage, except that the unscaled movement direction is used, because
    /// abnormal-state damage carries no scroll direction.
    /// </summary>
    public void recMonsterDamageFromAbnormal(int monsterUniqueId, AbnormalState.states abnormal, int damagePoint, ClientManager.damagePointTypes damagePointType, bool hurt) {
        if (monsters.ContainsKey(monsterUniqueId)) {
            MonDirector monster = monsters[monsterUniqueId];
            Vector3 vector = monster.moveWorldDirection;
            Vector3 vector2 = Effect.getEfxMonsterDamagePos(monster, 0, vector);
            bool critical = (damagePointType == ClientManager.damagePointTypes.playerCriticalDamage) || (damagePointType == ClientManager.damagePointTypes.monsterCriticalDamage);
            if (CameraControl.visibleOnCamera(Camera.main, 0.25f, 32f, vector2)) {
                Effect.loadEfxDamagePoint(monster.transform, vector2, vector, damagePoint, damagePointType, critical);
            }
        }
    }

    /// <summary>
    /// The id check is repeated in the five-argument overload, so this only adds a bounceStyle of
    /// 1.
    /// </summary>
    public void recMonsterKnock(int monsterUniqueId, float bounceDirection, bool applyFall, bool applyDead) {
        if (monsters.ContainsKey(monsterUniqueId)) {
            this.recMonsterKnock(monsterUniqueId, bounceDirection, applyFall, applyDead, 1);
        }
    }

    public void recMonsterKnock(int monsterUniqueId, float bounceDirection, bool applyFall, bool applyDead, int bounceStyle) {
        if (monsters.ContainsKey(monsterUniqueId)) {
            monsters[monsterUniqueId].recBounce(bounceDirection, applyFall, applyDead, bounceStyle);
            // Only a knock that applies death triggers the slow-down effect for that monster.
            if (applyDead) {
                this.monsterDeadSlowEfx(monsterUniqueId);
            }
        }
    }

    public void recMonsterAwake(int monsterUniqueId) {
        if (monsters.ContainsKey(monsterUniqueId)) {
            monsters[monsterUniqueId].recAwake();
        }
    }

    /// <summary>
    /// DeadExt is called with false; the registry entry is not removed here.
    /// </summary>
    public void recMonsterDestroy(int monsterUniqueId) {
        if (monsters.ContainsKey(monsterUniqueId)) {
            monsters[monsterUniqueId].DeadExt(false);
        }
    }

    public void monsterDeadSlowEfx(int monsterUniqueId) {
    }

    public void recMonsterTrapDamage(int monsterUniqueId, int trapBaseId, int trapUniqueId, float damageScrollDirection, Element.types element, int damagePoint, ClientManager.damagePointTypes damagePointType, int timeStamp, CollisionFlags collisionFlags) {
    }

    private void unitRecDamage_UpdateHitInfo(int attackerHitCount, int timeStamp, int damagePoint) {
    }

    private void unitRecDamage_CameraShake(UnitDirector attackerDirector) {
        (Instantiate(Resources.Load("Efx/Damage/objEfxDamage_CameraShake"), attackerDirector.transform.position + attackerDirector.unitControl.center, Quaternion.identity) as GameObject).transform.parent = ClientManager.EffectRoot;
    }

    /// <summary>
    /// Builds the message sent to each spawned effect as "startNormal" or "startCritical", plus
    /// "SFX" when the effect should play its own sound. For example, a critical hit with
    /// overrideDamageSFX set sends "startCriticalSFX". When neither override applies, the
    /// attacker's hit sound plays instead, if the attacker exists and has any.
    /// </summary>
    private void displayUnitDamageEfx(Component damagerComponent, UnitDirector attackerDirector, bool attackerEfxDmgFlag, string[] attackerEfxDmgList, bool overrideDamageSFX, bool overrideDamageSFXOnElement, bool criticalFlag, Element.types element, Vector3 damagePos, Vector3 damageWorldDirection) {
        if (attackerEfxDmgFlag) {
            string message = !criticalFlag ? "startNormal" : "startCritical";
            if (overrideDamageSFX) {
                message = message + "SFX";
            } else if ((element != Element.types.None) && (overrideDamageSFXOnElement != false)) {
                message = message + "SFX";
            } else if ((attackerDirector != null) && (attackerDirector.sfxAttackHits.Length > 0)) {
                this.playSFXUnitDamage(attackerDirector);
            }
            // Each entry is a Resources path. The effect is spawned at damagePos, facing
            // damageWorldDirection with world up.
            for (int i = 0; i < attackerEfxDmgList.Length; i++) {
                GameObject obj2 = Instantiate(Resources.Load(attackerEfxDmgList[i]) as GameObject, damagePos, Quaternion.LookRotation(damageWorldDirection, Vector3.up)) as GameObject;
                // An effect carrying EffectAuraTint hands its colour, speed and delay to the
                // damaged object as an efxAuraTint message. DontRequireReceiver keeps objects
                // without a handler from raising an error.
                if (obj2.GetComponent<EffectAuraTint>()) {
                    EffectAuraTint component = obj2.GetComponent<EffectAuraTint>();
                    damagerComponent.gameObject.SendMessage("efxAuraTint", new EffectAuraTint.Data(component.tintColor, component.tintSpeed, component.delay), SendMessageOptions.DontRequireReceiver);
                }
                obj2.transform.SendMessage(message, element, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Pooled counterpart of displayUnitDamageEfx. Effects are chosen by integer id through
    /// EffectDamagePool, and the SFX choice is passed as a flag instead of a message suffix. The
    /// rules for that choice match the other method.
    /// </summary>
    private void displayUnitOnDamageEfx(Component damagerComponent, UnitDirector attackerDirector, bool attackerEfxOnDmgFlag, int[] attackerEfxOnDmgList, bool overrideDamageSFX, bool overrideDamageSFXOnElement, bool criticalFlag, Element.types element, Vector3 damagePos, Vector3 damageWorldDirection) {
        if (attackerEfxOnDmgFlag) {
            bool flag = false;
            if (overrideDamageSFX) {
                flag = true;
            } else if ((element != Element.types.None) && (overrideDamageSFXOnElement != false)) {
                flag = true;
            } else {
                flag = false;
                if ((attackerDirector != null) && (attackerDirector.sfxAttackHits.Length > 0)) {
                    this.playSFXUnitDamage(attackerDirector);
                }
            }
            for (int i = 0; i < attackerEfxOnDmgList.Length; i++) {
                GameObject obj2 = EffectDamagePool.Load(attackerEfxOnDmgList[i], damagePos, Quaternion.LookRotation(damageWorldDirection, Vector3.up), flag, criticalFlag, element);
                // The pool may return null, so the result is checked before its components are
                // read.
                if ((obj2 != null) && obj2.GetComponent<EffectAuraTint>()) {
                    EffectAuraTint component = obj2.GetComponent<EffectAuraTint>();
                    damagerComponent.gameObject.SendMessage("efxAuraTint", new EffectAuraTint.Data(component.tintColor, component.tintSpeed, component.delay), SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so any index from 0 to Length-1 can
    /// be picked. Both callers check that the array is not empty before calling.
    /// </summary>
    private void playSFXUnitDamage(UnitDirector unitDirector) {
        AudioSFXLaunch.launchSFX(unitDirector.transform.position, unitDirector.sfxAttackHits[UnityEngine.Random.Range(0, unitDirector.sfxAttackHits.Length)], 1f, true);
    }

    private void playCharacterOnDamageCameraView(DataBaseCharacter.ActionData actData, Vector3 damageWorldPosition, float Range) {
    }

    /// <summary>
    /// When the serial number is already registered, the existing node is sent ClearImmediately
    /// with a timeStamp of -1 before the add.
    /// </summary>
    public static void addSkillEffect(int nSerialNumber, Transform nSkillNode) {
        if (ClientManager.skillEffects.ContainsKey(nSerialNumber)) {
            clearSkillEffect(nSerialNumber, -1);
        }
        ClientManager.skillEffects.Add(nSerialNumber, nSkillNode);
    }

    public static void removeSkillEffect(int nSerialNumber) {
        if (ClientManager.skillEffects.ContainsKey(nSerialNumber)) {
            ClientManager.skillEffects.Remove(nSerialNumber);
        }
    }

    /// <summary>
    /// Only tells the node to clear itself. The dictionary entry stays until removeSkillEffect
    /// runs.
    /// </summary>
    public static void clearSkillEffect(int nSerialNumber, int timeStamp) {
        if (ClientManager.skillEffects.ContainsKey(nSerialNumber)) {
            ClientManager.skillEffects[nSerialNumber].SendMessage("ClearImmediately", timeStamp, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void recNewNPC(int npcUniqueId, int npcBaseId, int locationIndex, bool activatable) {
    }

    public void recNPCNoticeState(int npcUniqueId) {
    }

    /// <summary>
    /// Removes the id from npcsList even when no director is registered for it. The npcs dictionary
    /// entry is left in place, and unitChecking drops it once the director reads as null.
    /// </summary>
    public void recNPCRemove(int npcUniqueId, int disappearMethod) {
        // Local copy that the RemoveAll predicate captures.
        int i = npcUniqueId;
        if (npcs.ContainsKey(i)) {
            npcs[i].recDisappear((NpcDirector.DisappearMethods) disappearMethod);
        }
        npcsList.RemoveAll(delegate (int match) { return match == i; });
    }

    [System.Diagnostics.DebuggerHidden]
    private IEnumerator unitChecking() {
        while (true) {
            yield return new WaitForSeconds(1f);
            yield return new WaitForEndOfFrame();
            foreach (KeyValuePair<int, NpcDirector> npc in npcs) {
                // A destroyed Unity object compares equal to null, so this finds NPCs whose
                // GameObject is gone.
                if (npc.Value == null) {
                    int npcId = npc.Key;
                    npcsList.RemoveAll(delegate (int i) { return i == npcId; });
                    npcs.Remove(npc.Key);
                    // The dictionary cannot be changed while it is being enumerated, so the loop
                    // stops after one removal and at most one stale NPC is dropped per pass.
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Matches the character by its GameObject instance id rather than its registry key, then
    /// removes that key from both the dictionary and the list.
    /// </summary>
    public static void clearUnit_Character(int instanceID) {
        foreach (KeyValuePair<int, ChaDirector> pair in characters) {
            if ((pair.Value != null) && (pair.Value.gameObject.GetInstanceID() == instanceID)) {
                int charId = pair.Key;
                charactersList.RemoveAll(delegate (int i) { return i == charId; });
                characters.Remove(pair.Key);
                // Stopping here keeps the removal from breaking the enumeration still in progress.
                break;
            }
        }
    }

    /// <summary>
    /// Same lookup and removal as clearUnit_Character, applied to the monster dictionary and list.
    /// </summary>
    public static void clearUnit_Monster(int instanceID) {
        foreach (KeyValuePair<int, MonDirector> pair in monsters) {
            if ((pair.Value != null) && (pair.Value.gameObject.GetInstanceID() == instanceID)) {
                int charId = pair.Key;
                monstersList.RemoveAll(delegate (int i) { return i == charId; });
                monsters.Remove(pair.Key);
                break;
            }
        }
    }

    /// <summary>
    /// Unity calls this after a scene loads. The grouping roots are created again because, with a
    /// single-scene load, the roots made in the previous scene are destroyed along with it.
    /// </summary>
    private void OnLevelWasLoaded() {
        this.initializeGlobalRootNode();
    }

    /// <summary>
    /// Each call creates fresh root objects and stores them in the Level.parentGroup_* fields,
    /// replacing the references held there before.
    /// </summary>
    public void initializeGlobalRootNode() {
        Level.parentGroup_Character = new GameObject("_03_Character").transform;
        Level.parentGroup_Monster = new GameObject("_04_Monster").transform;
        Level.parentGroup_NPC = new GameObject("_05_NPC").transform;
        Level.parentGroup_DropItem = new GameObject("_07_DropItem").transform;
        Transform transform = new GameObject("_08_Particle").transform;
        Level.parentGroup_Sfx = new GameObject("_09_Sfx").transform;
        Level.parentGroup_Label = new GameObject("_10_Label").transform;
        Level.parentGroup_Minimap = new GameObject("_11_Minimap").transform;
    }

    public void initializeUnitData() {
    }

    /// <summary>
    /// Skips null entries, dead monsters and the one whose MonId is 200001. The loop ends after the
    /// first monster that passes, so each call kills at most one.
    /// </summary>
    public void clearAllMonster() {
        DebugX.LogWarning("Auto clear all monster");
        foreach (KeyValuePair<int, MonDirector> pair in monsters) {
            if (((pair.Value != null) && (pair.Value.MonId != 200001)) && !pair.Value.DeadFlag) {
                pair.Value.DeadExt(false);
                break;
            }
        }
    }

    /// <summary>
    /// Each collection is cleared before it is replaced. That way, any code still holding the old
    /// instance also sees it emptied.
    /// </summary>
    public void clearUnitData() {
        characters.Clear();
        characters = new Dictionary<int, ChaDirector>(12);
        charactersList.Clear();
        charactersList = new List<int>();
        // Two teams of 12 slots, every slot back to -1, matching the static constructor.
        charactersPVPTeam = new int[][] { new int[12] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 }, new int[12] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 } };
        npcs.Clear();
        npcs = new Dictionary<int, NpcDirector>(24);
        npcsList.Clear();
        npcsList = new List<int>();
        npcCommons.Clear();
        npcCommons = new Dictionary<int, NpcCommon>(24);
        npcCommonsList.Clear();
        npcCommonsList = new List<int>();
        monsters.Clear();
        // The initial capacities match the static constructor, except that npcCommons gets 24 here
        // against 8 there.
        monsters = new Dictionary<int, MonDirector>(0x20);
        monstersList.Clear();
        monstersList = new List<int>();
        monsterBossUniqueId = -1;
        timelineActors.Clear();
        timelineActors = new Dictionary<string, TimelineActorControl>(12);
        ClientManager.skillEffects.Clear();
        ClientManager.skillEffects = new Dictionary<int, Transform>(120);
        // The dust pools are dropped rather than cleared, so they must be assigned again before
        // they are used.
        chaEfxPools_MoveMinDust = null;
        chaEfxPools_MoveMaxDust = null;
        chaEfxPools_LandingDust = null;
        Client.loadingScreenFlag_StoryStarted = false;
        Client.missionStarted = false;
        Client.pvpStarted = false;
    }

    private Vector3 getCharacterStartPosition(Vector3 rawPosition) {
        return Vector3.zero;
    }

    private Vector3 getMonsterSpawnPosition(Vector3 rawPosition) {
        return Vector3.zero;
    }

    public Unit() {
    }

    /// <summary>
    /// Sets up the static registries once per type load, so the rec* methods and clearUnitData can
    /// use them without a null check.
    /// </summary>
    static Unit() {
        initialized = false;
        characters = new Dictionary<int, ChaDirector>(12);
        charactersList = new List<int>();
        charactersPVPTeam = new int[][] { new int[12] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 }, new int[12] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 } };
        monsters = new Dictionary<int, MonDirector>(0x20);
        monstersList = new List<int>();
        npcs = new Dictionary<int, NpcDirector>(0x18);
        npcsList = new List<int>();
        npcCommons = new Dictionary<int, NpcCommon>(8);
        npcCommonsList = new List<int>();
        monsterBossUniqueId = -1;
        timelineActors = new Dictionary<string, TimelineActorControl>(12);
        characterRoomsList = new List<int>();
    }

    /// <summary>
    /// Holds the same values as the long recNewMonster overload, in the same order, so a
    /// monster-creation request can be kept as one object.
    /// </summary>
    public class createUnitData_Monster {
        public bool isAI;
        public bool refAIToGlobalFlag;
        public Monster.locateTypes locateType;
        public int posX;
        public int posY;
        public int posZ;
        public int uniqueId;
        public int baseId;
        public string tag;
        public Hashtable customData;
        public int level;

        public createUnitData_Monster(bool newIsAI, bool newRefAIToGlobalFlag, Monster.locateTypes nLocateType, int nPosX, int nPosY, int nPosZ, int nUniqueId, int nBaseId, string nTag, Hashtable nCustomData, int newLevel) {
            this.isAI = newIsAI;
            this.refAIToGlobalFlag = newRefAIToGlobalFlag;
            this.locateType = nLocateType;
            this.posX = nPosX;
            this.posY = nPosY;
            this.posZ = nPosZ;
            this.uniqueId = nUniqueId;
            this.baseId = nBaseId;
            this.tag = nTag;
            this.customData = nCustomData;
            this.level = newLevel;
        }
    }
}
