/*
 * Runs the client's scene flow and battle loop from one MonoBehaviour. It moves the game between
 * login, character select, lobby and battle, creates characters and pooled monsters, turns damage
 * events into effects and numbers, and steps the wave, boss and phase logic once per frame. Each
 * entry method starts a coroutine chain. The chain shows the loading scene, preloads asset
 * bundles, loads the target scene and builds effect pools. It sets sceneOperationMode before the
 * load so that sceneInitializeProcess knows what to spawn. In battle the chain is
 * stageEnterProcess, sceneInitializeProcess, battleInitialize, stageInitialize and then
 * battleChangePhase. After that, Update drives battleUpdate until the End and PostProcess phases.
 * State is shared through static tables, mainly the monster dictionary aliased with Unit.monsters,
 * DataManager.battleProgress and the effect and damage-number pools.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ClientManager : MonoBehaviour
{
    /// <summary>
    /// Tells sceneInitializeProcess what to build once a scene has loaded. In this file the values
    /// are only compared for equality and never combined as flags. Register is set on login entry
    /// but has no branch in sceneInitializeProcess.
    /// </summary>
    public enum SceneInitializeModes
    {
        None = 0x00,
        CharacterSelect = 0x01,
        Lobby = 0x02,
        Battle = 0x04,
        Register = 0x05,
    }
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened instance. The static helpers
    /// in this class don't read it.
    /// </summary>
    public static ClientManager main;

    public string localkey;

    /// <summary>
    /// Progress markers are appended here during stage entry and battle initialization, one string
    /// per step.
    /// </summary>
    public List<string> logs = new List<string>();

    /*Llocal script enviroment-----------------------------------------------------------------------------------------*/

    Vector2 scroll = Vector2.zero;
    /*Monsters-------------------------------------------------------------------------------------------------------*/
    public static MonDirector bossMonster;
    /// <summary>
    /// Starts as the same dictionary object as Unit.monsters, so both names see every registration.
    /// monsterClear reassigns both in a single statement so they keep pointing at one table.
    /// </summary>
    public static Dictionary<int, MonDirector> monsters = Unit.monsters;
    /// <summary>
    /// Holds one pool per monster base id. createMonsterPool adds entries lazily and ignores a base
    /// id that already has a pool, so the first requested size wins.
    /// </summary>
    public Dictionary<int, MonsterPool> monPool = new Dictionary<int, MonsterPool>();//객체 풀링
    /*Guests-------------------------------------------------------------------------------------------------------*/
    public static Dictionary<long, ChaDirector> guests = new Dictionary<long, ChaDirector>();
    /// <summary>
    /// Each material is identified by its name, which is the equipment id written as a decimal
    /// string. Lookups walk the list linearly.
    /// </summary>
    public List<Material> guestsChaMaterials = new List<Material>();
    /*System-Mode----------------------------------------------------------------------------------------------------*/
    private SceneInitializeModes sceneOperationMode;
    /// <summary>
    /// Set to true once lobby loading starts and back to false when stage assets are preloaded.
    /// While it is true, battleUpdate returns at once and createNewCharacter skips loading action
    /// data.
    /// </summary>
    public static bool stayInLobby = false;
    /*유니티 씬 전환시 동시처리에서 발생하는 오류로 로드가 제대로 안될때 사용하는 상태 진단 변수*/
    public bool lobbyStreamingComplete;
    /// <summary>
    /// lobbyEnterProcess runs two coroutines in parallel, one for bundle streaming and one for the
    /// lobby scene load. Each sets its own flag, and the process waits until both are true.
    /// </summary>
    public bool lobbyLoadSceneComplete;

    /*Battle Status--------------------------------------------------------------------------------------------------*/
    private static readonly string[] battleSceneList =
    {
        "scn104_Mission",
        "scn108_Mission",
        "scn109_Mission",
        "scn112_Mission",
        "scn120_Mission",
        "scn128_Mission",
        "scn131_Mission",
        "scn132_Mission",
        "scn136_Mission",
        "scn140_Mission"
    };
    /// <summary>
    /// These are exclusive upper bounds on the index into battleSceneList, chosen by player level.
    /// Below level 12 the pick comes from the first 4 scenes, below 24 from the first 8, and
    /// otherwise from all 10. At level 15, Random.Range(0, 8) yields an index from 0 to 7.
    /// </summary>
    private static readonly int[] battleSceneRandomRange = { 4, 8, 10 };

    //Monster Status
    private int stageMonsterTotalAliveLastCheck = 0;
    /// <summary>
    /// Each LastTime/LastCheck pair caches an alive count together with the time it was taken. The
    /// stageGet methods recount at most once every 0.1 seconds. Spawn code bumps the cached counts
    /// directly so they stay current between recounts.
    /// </summary>
    private float stageMonsterTotalAliveLastTime = 0;
    private int stageMinionTotalAliveLastCheck = 0;
    private float stageMinionTotalAliveLastTime = 0;
    //Energy Status
    private bool battleCreateMonsterPoolProgressing = false;
    //Wave Status
    public static bool battleWaiting = false;
    //Phase Status
    private bool battleChangingPhase = false;
    //HP Status
    private int generateHPBase;
    /// <summary>
    /// A scratch value for item regeneration. Each coroutine step writes it and uses it with no
    /// yield in between, so several running item coroutines never see each other's value.
    /// </summary>
    private int generateHPItem;
    /*Effect---------------------------------------------------------------------------------------------------------*/
    public static Dictionary<int, Transform> skillEffects = new Dictionary<int, Transform>(120);
    //공통 Efx 오브젝트 풀
    public static ObjectPool chaEfxPools_MoveDust;
    /// <summary>
    /// These pools are built in ObjectPoolInitialize. MoveDust is built on both the lobby and the
    /// battle path; the other pools here are built only for battle.
    /// </summary>
    public static ObjectPool chaEfxPools_LandingDust;

    // Effect Objpooling
    private static Transform efxR;
    /// <summary>
    /// Created in stageEnterProcess after the battle scene loads and before the battle pools are
    /// built, so pooled effects are parented under it. The lobby path doesn't create it, so the
    /// lobby MoveDust pool receives whatever EffectRoot holds at that time.
    /// </summary>
    public static Transform EffectRoot;

    public static ObjectPool chaEfxPools_Block;
    //Monster Defeat Pool
    public static Queue<GameObject> efxMonsterDefeat = new Queue<GameObject>();
    //보석연출
    public static ObjectPool chaEfxPools_GatheringCrystal;

    //연계기
    public static ObjectPool chaEfxPools_Continue;

    //Start
    public static ObjectPool chaEfxPools_OverdriveStart;

    public static ObjectPool chaEfxPools_XceedStart;
    /*GUI------------------------------------------------------------------------------------------------------------*/
    private static Queue<DamageRenderer> dmgPool = new Queue<DamageRenderer>();

    /// <summary>
    /// Caches one LocalizeManager per "group@language" key so each asset is loaded from Resources
    /// only once.
    /// </summary>
    private static Dictionary<string, LocalizeManager> localizeData = new Dictionary<string, LocalizeManager>();
    //Debug
    public float fpsRate;
    private int fpsFrames;
    /// <summary>
    /// fpsRate is frames counted divided by real seconds elapsed. It is recomputed each time more
    /// than this interval has passed.
    /// </summary>
    private static readonly float fpsUpdateInterval = 1.0f;
    private float fpsLastInterval;

    //----------------------------------------------------------------------------------------------------------------*/
    //System Object Constructor
    public ClientManager()
    {

    }

    //Master Awake
    void Awake()
    {
        // Publishes this instance as the shared entry point used by the UI and network code that
        // call back into it.
        main = this;
    }

    /// <summary>
    /// The battle logic runs first each frame. FPS sampling and the audio volume and mute settings
    /// are refreshed every frame after it.
    /// </summary>
    void Update()
    {
        battleUpdate();
        debugFPSCalculate();
        updateSound();
    }

    //----------------------------------------------------------------------------------------------------------------*/
    public ChaDirector createNewCharacter(
        bool isPlayer, ChaDirector.modes mode,
        GameObject template,
        Vector3 position, // Last Training Position
        int nId, string nName,
        DataBaseCharacter.types nType, int nHairStyle, int nHairCol,
        int nWeapon, int nArmor, int nHeadgear)
    {
        DataBaseCharacter.persons nPerson = DataBaseCharacter.getPersonByType(nType);
        // Action tables are filled lazily, only in Play mode outside the lobby, which means only
        // in battle. The result is stored on the shared DataBaseCharacter, so each class type
        // loads once until its actions map is emptied. Type 3 reads
        // "LocalData/Actions/dbAction0003". A repeated paramKey would make Dictionary.Add throw.
        if (mode == ChaDirector.modes.Play && !ClientManager.stayInLobby)
        {
            DataBaseCharacter dbChaData = DataBase.AccessData<DataBaseCharacter>((int)nType);
            if (dbChaData.actions.Count == 0)
            {
                Dictionary<string, DataBaseCharacter.ActionData> chaActDatas = new Dictionary<string, DataBaseCharacter.ActionData>();
                dbActionParametric actData = Resources.Load<dbActionParametric>("LocalData/Actions/dbAction" + string.Format("{0:0000}", (int)nType));
                for (int actDataIndex = 0; actDataIndex < actData.actions.Count; ++actDataIndex)
                {
                    chaActDatas.Add(actData.actions[actDataIndex].paramKey, new DataBaseCharacter.ActionData((int)nType, actData.actions[actDataIndex]));
                }
                dbChaData.actions = chaActDatas;
            }
        }

        float chaViewScale = 1.0f;
        GameObject chaPrefab;
        // A supplied template, such as the lobby's existing player object, is reused and reset to
        // the given position with no rotation. Otherwise a fresh controller prefab is instantiated
        // from Resources.
        if (template != null)
        {
            chaPrefab = template;
            chaPrefab.SetActive(true);
            chaPrefab.transform.position = position;
            chaPrefab.transform.rotation = Quaternion.identity;
        }
        else
        {
            chaPrefab = Instantiate(Resources.Load<GameObject>("Units/Prefabs/objCharacterController"), position, Quaternion.identity) as GameObject;
        }
        ChaDirector newCharacter = chaPrefab.GetComponent(typeof(ChaDirector)) as ChaDirector;
        // The player character becomes ChaDirector.main, which characterDamage and monsterDamage
        // read later. Tag and layer separate the player from other characters for physics and
        // lookups.
        if (isPlayer)
        {
            ChaDirector.main = newCharacter;
            chaPrefab.tag = "Player";
            chaPrefab.layer = LayerMask.NameToLayer("Player");
        }
        else
        {
            chaPrefab.tag = "Character";
            chaPrefab.layer = LayerMask.NameToLayer("Character");
        }
        // The unit id is written into Unit.characters by index, replacing any earlier entry.
        // Mercenaries all use -1, so a second mercenary replaces the first.
        newCharacter.recCreateCharacter(mode, isPlayer, chaViewScale, nId, nName, nPerson, nType, nHairStyle, nHairCol, nWeapon, nArmor, nHeadgear);
        Unit.characters[nId] = newCharacter;
        return newCharacter;
    }

    //----------------------------------------------------------------------------------------------------------------*/

    public ChaDirector createNewCharacterFromSlot(int slotID, SceneInitializeModes mode)
    {
        ChaDirector chaDirector = null;
        // Builds the player from account slot data. In Lobby mode it reuses the lobby scene's
        // prebuilt object; in Battle mode it instantiates a new one. In any other mode, including
        // CharacterSelect, the method returns null. The equipment set entries 0, 1 and 2 feed the
        // weapon, armor and headgear parameters in that order.
        DataStateCharacter dataChaState = DataManager.dataAccount.dataCharacters[slotID];

        if (mode == SceneInitializeModes.Lobby)
        {
            chaDirector = createNewCharacter(true, ChaDirector.modes.Play,
                Pathfinder.main.lobbyPlayer_ChaObject, Vector3.zero,
                slotID, dataChaState.Name,
                dataChaState.classType, dataChaState.hairStyle, dataChaState.hairColor,
                dataChaState.equipmentSetBase[0], dataChaState.equipmentSetBase[1], dataChaState.equipmentSetBase[2]);
        }
        else if (mode == SceneInitializeModes.Battle)
        {
            chaDirector = createNewCharacter(true, ChaDirector.modes.Play,
                null, Vector3.zero,
                slotID, dataChaState.Name,
                dataChaState.classType, dataChaState.hairStyle, dataChaState.hairColor,
                dataChaState.equipmentSetBase[0], dataChaState.equipmentSetBase[1], dataChaState.equipmentSetBase[2]);
        }
        else if (mode == SceneInitializeModes.CharacterSelect)
        {
        }
        return chaDirector;
    }
    //----------------------------------------------------------------------------------------------------------------*/
    private ChaDirector createNewMercenary()
    {
        // The mercenary is a non-player character with id -1. It starts 4 units to the player's
        // left at the mercenary depth, using the look and equipment from DataManager.mercenary.
        return createNewCharacter(false, ChaDirector.modes.Play,
            null, new Vector3(-4.0f, 0.0f, ChaDirector.mercenaryMoveDepth),
            -1, DataManager.mercenary.Name,
            DataManager.mercenary.classType, DataManager.mercenary.hairStyle, DataManager.mercenary.hairColor,
            DataManager.mercenary.equipmentSetBase[0], DataManager.mercenary.equipmentSetBase[1], DataManager.mercenary.equipmentSetBase[2]);
    }
    //----------------------------------------------------------------------------------------------------------------*/
    public void characterDamage(int attackerUniqueId, int actionId, float damageScrollDirection, Element.types element, int damagePoint, damagePointTypes damagePointType, bool hurt, int raiseStyle)
    {
        // Handles a monster hitting the player. Numbers and effects face left, and the effect
        // point is shifted 0.5 units along negative z from the player's damage position.
        Vector3 damageWorldDirection = Vector3.left;
        Vector3 efxBasePoint = Effect.getEfxCharacterDamagePos(ChaDirector.main);
        efxBasePoint.z -= 0.5f;
        // Both critical kinds count as critical, whoever the source is.
        bool critical = damagePointType == damagePointTypes.playerCriticalDamage || damagePointType == damagePointTypes.monsterCriticalDamage ? true : false;
        // Unlike monsterDamage there is no presence check here, so attackerUniqueId must still be
        // registered in monsters.
        MonDirector monsterDirector = monsters[attackerUniqueId];
        // Monster attacks are looked up by a key built from the monster id and the action id, in
        // the monAllAtk table that createNewMonster fills.
        DataBaseMonster.ActionData attackerActionData = DataBase.AccessData<DataBaseMonster>(monsterDirector.MonId).monAllAtk[Action.convertMonsterIdToKey(monsterDirector.MonId, actionId)];
        // The effect flag is passed as true and no SFX override is used, so the attacking
        // monster's own hit sounds play if it has any.
        displayUnitOnDamageEfx(ChaDirector.main, monsterDirector, true, attackerActionData.Efx_Damage, false, false, critical, element, efxBasePoint, damageWorldDirection);
        // The order here is fixed. The attacker receives the damage result first, then the number
        // is shown, and the player's hit reaction runs last.
        monsterDirector.recAtkResult(damagePoint);
        dmgShow(damagePoint, damagePointType, efxBasePoint, damageWorldDirection);
        ChaDirector.main.recDamage(attackerUniqueId, hurt, damageScrollDirection, raiseStyle);
    }
    //----------------------------------------------------------------------------------------------------------------*/
    public void recCharacterKnock(bool applyFall, bool applyDead, int bounceStyle)
    {
        // Player knock-back is always applied with direction -1.
        ChaDirector.main.recKnock(-1.0f, applyFall, applyDead, bounceStyle);
    }
    //----------------------------------------------------------------------------------------------------------------*/
    public void recCharacterAwake()
    {
        ChaDirector.main.recAwake();
    }
    //----------------------------------------------------------------------------------------------------------------*/
    //----------------------------------------------------------------------------------------------------------------*/
    public static GameObject getChaTemplate(DataBaseCharacter.persons person, DataBaseCharacter.types type)
    {
        // The template asset name is "obj" plus the person short name plus the type key. It loads
        // from the lowercase per-person character bundle, with the in-project prefab path given as
        // well.
        string loadName = "obj" + DataBaseCharacter.shortNames[(int)person] + DataBaseCharacter.getTypeKey(type);
        return DataManager.assetLoad<GameObject>("asb_cha" + DataBaseCharacter.shortNames[(int)person].ToLower() + ".unity3d", loadName,
            "Assets/Bundles/Characters/cha" + DataBaseCharacter.shortNames[(int)person] + "/Templates/" + DataBaseCharacter.getTypeKey(type) + "/Prefabs/" + loadName + ".prefab");
    }
    //----------------------------------------------------------------------------------------------------------------*/
    public static string[] getPathChaNaked(DataBaseCharacter.persons person, DataBaseCharacter.types type, DataBaseCharacter.parts part)
    {
        // Returns a triple of bundle file, asset name and project path, the same layout used by
        // getPathChaEquip and getPathChaWeapon. The type is zero-padded to four digits, so type 7
        // becomes "0007" before "_Nkd" and the part name.
        string[] pack = new string[3];

        pack[0] = "asb_cha" + DataBaseCharacter.shortNames[(int)person].ToLower() + ".unity3d";
        pack[1] = "obj" + DataBaseCharacter.shortNames[(int)person] + string.Format("{0:0000}", (int)type) + "_Nkd" + part.ToString();
        pack[2] = "Assets/Bundles/Characters/cha" + DataBaseCharacter.shortNames[(int)person] +
            "/Nakeds/" + string.Format("{0:0000}", (int)type) + "/Prefabs/obj" + DataBaseCharacter.shortNames[(int)person]
            + string.Format("{0:0000}", (int)type) + "_Nkd" + part.ToString() + ".prefab";
        return pack;
    }
    //----------------------------------------------------------------------------------------------------------------*/
    public static Texture2D getChaFace(DataBaseCharacter.persons person, DataBaseCharacter.types type, DataBaseCharacter.emotions emotion)
    {
        string filePath = "Assets/Bundles/Characters/cha" + DataBaseCharacter.shortNames[(int)person] +
            "/Nakeds/" + string.Format("{0:0000}", (int)type) + "/Textures/tex" + DataBaseCharacter.shortNames[(int)person]
            + string.Format("{0:0000}", (int)type) + "_NkdHead";

        // The Normal emotion has no suffix. Any other emotion appends its number padded to three
        // digits, so emotion 2 selects "..._NkdHead002".
        string var = emotion != DataBaseCharacter.emotions.Normal ?
            string.Format("{0:000}", (int)emotion) : string.Empty;

        return DataManager.assetLoad<Texture2D>("asb_cha" + DataBaseCharacter.shortNames[(int)person].ToLower() + ".unity3d",
        "tex" + DataBaseCharacter.shortNames[(int)person] + string.Format("{0:0000}", (int)type) + "_NkdHead" + var,
            filePath + var + ".tga");
    }
    //----------------------------------------------------------------------------------------------------------------*/
    public static string[] getPathChaEquip(int equipmentId)
    {
        string[] pack = new string[3];
        // The id is padded to six digits, so 1234 yields "asb_eqm001234.unity3d" and
        // "objEqm001234".
        string equipID = string.Format("{0:000000}", equipmentId);
        pack[0] = "asb_eqm" + equipID + ".unity3d";
        pack[1] = "objEqm" + equipID;
        pack[2] = "Assets/Bundles/Equipment/Eqm" + equipID + "/objEqm" + equipID + ".prefab";
        return pack;
    }
    //----------------------------------------------------------------------------------------------------------------*/
    public static string[] getPathChaWeapon(int weaponId)
    {
        string[] pack = new string[3];
        // Same layout as the equipment paths, with a "wpn" or "Wpn" prefix and a six-digit id.
        string wpnID = string.Format("{0:000000}", weaponId);
        pack[0] = "asb_wpn" + wpnID + ".unity3d";
        pack[1] = "objWpn" + wpnID;
        pack[2] = "Assets/Bundles/Weapons/Wpn" + wpnID + "/objWpn" + wpnID + ".prefab";
        return pack;
    }
    //----------------------------------------------------------------------------------------------------------------*/
    public static GameObject getPathChaWeaponAttach(DataBaseCharacter.persons person, DataBaseCharacter.types type)
    {
        // The attachment is loaded straight from an .FBX model asset, not a prefab.
        string loadName = "stm" + DataBaseCharacter.shortNames[(int)person] + string.Format("{0:0000}", (int)type) + "_WeaponAttach";
        return DataManager.assetLoad<GameObject>("asb_cha" + DataBaseCharacter.shortNames[(int)person].ToLower() + ".unity3d", loadName,
            "Assets/Bundles/Characters/cha" + DataBaseCharacter.shortNames[(int)person] + "/Attachs/" + loadName + ".FBX");
    }
    //----------------------------------------------------------------------------------------------------------------*/
    public static GameObject getChaHair(DataBaseCharacter.persons person, int hairStyleId)
    {
        // The hair style is padded to two digits, so style 3 becomes "_Hair03". It loads from the
        // per-person bundle that has the "_hair" suffix.
        string loadName = "obj" + DataBaseCharacter.shortNames[(int)person] + "_Hair" + string.Format("{0:00}", hairStyleId);
        return DataManager.assetLoad<GameObject>("asb_cha" + DataBaseCharacter.shortNames[(int)person].ToLower() + "_hair.unity3d", loadName,
            "Assets/Bundles/Characters/cha" + DataBaseCharacter.shortNames[(int)person] + "_Hair/Prefabs/" + loadName + ".prefab");
    }
    //----------------------------------------------------------------------------------------------------------------*/
    public static Texture2D getChaHairTexture(DataBaseCharacter.persons person, int hairStyleId)
    {
        return DataManager.assetLoad<Texture2D>("asb_cha" + DataBaseCharacter.shortNames[(int)person].ToLower() + "_hair.unity3d",
            "tex" + DataBaseCharacter.shortNames[(int)person] + "_Hair" + string.Format("{0:00}", hairStyleId),
            "Assets/Bundles/Characters/cha" + DataBaseCharacter.shortNames[(int)person] + "_hair/Textures/tex" + DataBaseCharacter.shortNames[(int)person] + "_Hair" + string.Format("{0:00}", hairStyleId) + ".tga");
    }
    //----------------------------------------------------------------------------------------------------------------*/
    public static Texture2D getChaHairTextureMask(DataBaseCharacter.persons person, int hairStyleId)
    {
        // The mask texture shares the hair texture's name with "Msk" appended.
        return DataManager.assetLoad<Texture2D>("asb_cha" + DataBaseCharacter.shortNames[(int)person].ToLower() + "_hair.unity3d",
        "tex" + DataBaseCharacter.shortNames[(int)person] + "_Hair" + string.Format("{0:00}", hairStyleId) + "Msk",
        "Assets/Bundles/Characters/cha" + DataBaseCharacter.shortNames[(int)person] + "_hair/Textures/tex" + DataBaseCharacter.shortNames[(int)person] + "_Hair" + string.Format("{0:00}", hairStyleId) + "Msk.tga");
    }

    //Main Public-Function
    /*Data Loader----------------------------------------------------------------------------------------------------*/
    public static dbEmotionElement getEmotionData(DataBaseCharacter.persons chaPerson, Emotion.Types emotionType)
    {
        // The folder is the person index padded to two digits plus the short name, and the file is
        // the emotion number padded to three digits. The as-cast yields null when the loaded asset
        // isn't a dbEmotionElement.
        return Resources.Load("LocalData/Emotions/" + string.Format("{0:00}", (int)chaPerson) + "_" + DataBaseCharacter.shortNames[(int)chaPerson] + "/emo" + DataBaseCharacter.shortNames[(int)chaPerson] + string.Format("{0:000}", (int)emotionType)) as dbEmotionElement;
    }
    /*Monster Functions----------------------------------------------------------------------------------------------*/
    public MonDirector createNewMonster(bool isBoss, Vector3 position, int monsterUniqueId, int monsterBaseId)
    {
        MonDirector monDirector;
        DataBaseMonster monsterData = DataBase.AccessData<DataBaseMonster>(monsterBaseId);
        // The attack lookup tables live on the shared monster data. They are built once per base
        // id, by key and by id, from allActionData, and only while they are empty.
        if (monsterData.monAllAtk.Count == 0)
        {
            monsterData.allActionData.ForEach(act => monsterData.monAllAtk.Add(act.actionKey, act));
        }
        if (monsterData.monAllAtkID.Count == 0)
        {
            monsterData.allActionData.ForEach(act => monsterData.monAllAtkID.Add(act.actionID, act));
        }
        //Instantiation
        if (monPool.ContainsKey(monsterBaseId))
        {
            monDirector = monPool[monsterBaseId].useMonster(position, monsterUniqueId);
        }
        else
        {
            monDirector = createMonsterGameObject(position, monsterBaseId);
            createMonsterPool(monsterBaseId, 5);
            monDirector.monPool = monPool[monsterBaseId];
        }
        monDirector.uniqueId = monsterUniqueId;
        // Registration replaces any monster already stored under the same unique id.
        if (monsters.ContainsKey(monsterUniqueId))
        {
            monsters[monsterUniqueId] = monDirector;
        }
        else
        {
            monsters.Add(monsterUniqueId, monDirector);
        }
        DataStateMonster monsterStateData = new DataStateMonster();
        monsterStateData.baseId = monsterBaseId;

        monsterStateData.isBoss = isBoss;
        // Bosses and minions draw their levels from separate random ranges in battleProgress. The
        // chosen level drives the stat lookups below.
        int lv = !isBoss ? DataManager.battleProgress.getMonsterRandomLevel() : DataManager.battleProgress.getBossRandomLevel();
        if (isBoss)
        {
            bossMonster = monDirector;
        }
        monsterStateData.HpMax = monsterStateData.Hp = monsterData.getParameterHPMax_ByLevel(lv) / 100; //몬스터 체력 나누기 100
        // 몬스터의 체력을 줄여서 UI 경험치 정상 표시
        monsterStateData.Attack = monsterData.getParameterAttack_ByLevel(lv) * 0;
        monsterStateData.Defence = monsterData.getParameterDefense_ByLevel(lv) * 0;

        // Dictionary.Add throws when this unique id already has a state entry. Ids therefore must
        // not repeat until monsterClear replaces the table.
        DataManager.monsterState.Add(monsterUniqueId, monsterStateData);
        return monDirector;
    }
    //----------------------------------------------------------------------------------------------------------------*/
    public static MonDirector createMonsterGameObject(Vector3 position, int monsterBaseId)
    {
        // The prefab is built with unique id -1. The caller sets the real uniqueId after it
        // returns.
        GameObject objMonster = Instantiate(Resources.Load<GameObject>("Units/Prefabs/objMonsterController"), position, Quaternion.identity) as GameObject;
        MonDirector monDirector = objMonster.GetComponent(typeof(MonDirector)) as MonDirector;
        monDirector.unitType = UnitDirector.types.Monster;
        monDirector.tag = "Monster";
        monDirector.recCreateMonster(position, -1, monsterBaseId, null, true);
        return monDirector;
    }
    //----------------------------------------------------------------------------------------------------------------*/
    public void createMonsterPool(int baseId, int size)
    {
        // A second request for the same base id is ignored. battleCreateMonsterPool creates pools
        // of size 2, so a later createNewMonster request for 5 on that id has no effect.
        if (!monPool.ContainsKey(baseId))
        {
            monPool.Add(baseId, new MonsterPool(baseId, size));
        }
    }
    //----------------------------------------------------------------------------------------------------------------*/
    //배틀 종료후 몬스터 없애는 함수
    void monsterClear()
    {
        // Both static references are replaced together so Unit.monsters and this class keep
        // sharing one table. Pools are dropped from the dictionary without calling clearPool,
        // unlike battleClearMonsterPool.
        monsters.Clear();
        monsters = Unit.monsters = new Dictionary<int, MonDirector>();
        DataManager.monsterState.Clear();
        DataManager.monsterState = new Dictionary<int, DataStateMonster>();

        monPool.Clear();
        monPool = new Dictionary<int, MonsterPool>();
    }
    //----------------------------------------------------------------------------------------------------------------*/
    public void monsterDamage(int monsterUniqueId, int actionId, int characterUniqueId, Element.types element, int damagePoint, damagePointTypes damagePointType, float damageScrollDirection, int attackerHitCount, int damageOnPartIndex, bool hurt, int raiseMode)
    {
        // A hit on a monster that is no longer registered is ignored.
        if (monsters.ContainsKey(monsterUniqueId))
        {
            MonDirector monsterDirector = monsters[monsterUniqueId];
            // A positive scroll direction maps to right. Zero or a negative value maps to left.
            Vector3 damageWorldDirection = damageScrollDirection > 0 ? Vector3.right : Vector3.left;
            Vector3 efxBasePoint = Effect.getEfxMonsterDamagePos(monsterDirector, damageOnPartIndex, damageWorldDirection);
            efxBasePoint.z -= 0.5f;
            bool critical = damagePointType == damagePointTypes.playerCriticalDamage || damagePointType == damagePointTypes.monsterCriticalDamage ? true : false;
            DataBaseCharacter.ActionData attackerActionData;
            ChaDirector chaDir;
            // Any id of 0 or above is treated as the player and uses ChaDirector.main's class
            // actions. Id -1, the mercenary's id, uses ChaDirector.mercenary's actions.
            if (characterUniqueId > -1)
            {
                attackerActionData = DataBase.AccessData<DataBaseCharacter>((int)ChaDirector.main.chaType).actions[Action.convertIdToKey(actionId)];
                chaDir = ChaDirector.main;
            }
            else
            {
                attackerActionData = DataBase.AccessData<DataBaseCharacter>((int)ChaDirector.mercenary.chaType).actions[Action.convertIdToKey(actionId)];
                chaDir = ChaDirector.mercenary;
            }
            displayUnitOnDamageEfx(monsterDirector, chaDir, attackerActionData.efxOnDmgFlag, attackerActionData.efxOnDmg,
                attackerActionData.overrideDamageSFX, attackerActionData.overrideDamageSFXOnElement, critical, element, efxBasePoint, damageWorldDirection);
            // The hard and soft screen splashes are independent, so one action can trigger both.
            if (attackerActionData.efxScreenSplashHard)
            {
                UIPlay.main.dmgEfxHardTrigger();
            }
            if (attackerActionData.efxScreenSplashSoft)
            {
                UIPlay.main.dmgEfxSoftTrigger();
            }
            if (attackerActionData.efxCameraShake)
            {
                CameraControl.main.shakeEfxStart(0.048F, 0.18F);
            }
            //끊기는 현상 제거, 번갈아가면서 작동해서 중첩되는 현상 해소.
            if (attackerActionData.onDamageCameraView != CameraControl.OnDamageCameraViews.None
                && !attackerActionData.applyCameraViewByTime)
            {
                CameraControl.main.StartCoroutine(CameraControl.main.startOnDamageCameraView(attackerActionData.onDamageCameraView, attackerActionData.onDamageCameraViewDuration));
            }
            // The hit time is recorded for mercenary hits too, not only player hits.
            monsterDirector.monStats.lastTimeHitByPlayer = Time.time;
            // The number is shown before the monster processes the damage, using the same effect
            // point and facing.
            dmgShow(damagePoint, damagePointType, efxBasePoint, damageWorldDirection);
            monsterDirector.recDamage(damageWorldDirection, hurt, element, damagePoint, damagePointType, attackerHitCount, damageOnPartIndex, raiseMode);
        }
    }

    //----------------------------------------------------------------------------------------------------------------*/
    public void recMonsterKnock(int monsterUniqueId, float bounceDirection, bool applyFall, bool applyDead, DataBaseSkill.BounceStyles bounceStyle)
    {
        // As with monsterDamage, a missing monster makes this a no-op.
        if (monsters.ContainsKey(monsterUniqueId))
        {
            monsters[monsterUniqueId].recBounce(bounceDirection, applyFall, applyDead, (int)bounceStyle);
        }
    }

    //----------------------------------------------------------------------------------------------------------------*/
    public static Material getMonMaterial(int monsterID)
    {
        // The material name uses the monster id padded to six digits, so 42 gives
        // "matMon000042_Main".
        return DataBaseMonster.assetLoad<Material>(monsterID, "matMon" + string.Format("{0:000000}", monsterID) + "_Main", ".mat");
    }

    //----------------------------------------------------------------------------------------------------------------*/
    public void monsterDefeatEfx(int monsterUniqueId, int score, float time)
    {
        // The effect plays only when a defeat object is waiting in the queue. When the queue is
        // empty nothing is shown and no new object is created.
        if (efxMonsterDefeat.Count > 0)
        {
            Vector3 efxPosition;
            if (monsters.ContainsKey(monsterUniqueId))
            {
                efxPosition = monsters[monsterUniqueId].thisTransform.position;
            }
            else
            {
                // If the monster has already been removed, the effect appears one unit to the
                // player's right.
                efxPosition = ChaDirector.main.thisTransform.position + new Vector3(1.0f, 0.0f, 0.0f);
            }
            GameObject objEfxDefeat = efxMonsterDefeat.Dequeue();
            objEfxDefeat.GetComponent<EffectMonsterDefeat>().StartEffect(score, time, efxPosition);
        }
    }
    /*ChaOther Functions---------------------------------------------------------------------------------------------*/
    private void guestClear()
    {
        // Both the static guest table and the material list are replaced with new instances after
        // clearing.
        guests.Clear();
        guests = new Dictionary<long, ChaDirector>();
        guestsChaMaterials.Clear();
        guestsChaMaterials = new List<Material>();
    }
    /// <summary>
    /// Creates at most one alpha-test body material per equipment id, checking names to avoid
    /// duplicates. guestsChaMaterialGet returns null for any id that was never set here.
    /// </summary>
    public void guestsChaMaterialSet(int equipmentID)
    {
        bool isKeyOn = false;
        string key = equipmentID.ToString();
        for (int i = 0; i < guestsChaMaterials.Count; i++)
        {
            if (guestsChaMaterials[i].name == key)
            {
                isKeyOn = true;
                break;
            }
        }
        if (!isKeyOn)
        {
            Material tempMat = new Material(GameManager.shaChaBody_AlphaTest);
            tempMat.name = key;
            guestsChaMaterials.Add(tempMat);
        }
    }
    public Material guestsChaMaterialGet(int equipmentID)
    {
        string key = equipmentID.ToString();
        for (int i = 0; i < guestsChaMaterials.Count; i++)
        {
            if (guestsChaMaterials[i].name == key)
            {
                return guestsChaMaterials[i];
            }
        }
        return null;
    }

    /*==============================================================================================================*/
    //----------------------------------------------------------------------------------------------------------------*/
    #region InitializeProcess
    //----------------------------------------------------------------------------------------------------------------*/
    IEnumerator sceneInitializeProcess(int sceneID)
    {
        // Runs after a scene load has finished, choosing its work by sceneOperationMode. It ends
        // by resetting the mode to None.
        if (sceneOperationMode == SceneInitializeModes.CharacterSelect)
        {
            //ready for character select screen ...
        }
        else if (sceneOperationMode == SceneInitializeModes.Lobby || sceneOperationMode == SceneInitializeModes.Battle)
        {
            ChaDirector chaDir;
            if (sceneOperationMode == SceneInitializeModes.Lobby)
            {
                // The lobby player comes from the current playing slot. The lobby UI coroutines
                // start only after the character reports it is ready, and they aren't awaited.
                chaDir = createNewCharacterFromSlot(DataManager.dataAccount.chaPlayingSlot, sceneOperationMode);
                while (!chaDir.isReady) yield return new WaitForEndOfFrame();

                //---------------------
                UILobby.main.StartCoroutine(UILobby.main.guestUnitSpawn());
                UILobby.main.missionMercenaryCreateList();
                UILobby.main.StartCoroutine(UILobby.main.missionMercenaryCreateList_GetAvatarImage());
                UILobby.main.StartCoroutine(UILobby.main.questInfoUpdate());
                //---------------------
            }
            else if (sceneOperationMode == SceneInitializeModes.Battle)
            {
                logs.Add("Battle Scene Initialize 1....");
                // battleInitialize builds monster and effect pools before stageInitialize spawns
                // characters, and both are awaited. The Begin phase is started without waiting so
                // the loading screen can close.
                yield return StartCoroutine(battleInitialize());
                logs.Add("Battle Scene Initialize 2....");
                yield return StartCoroutine(stageInitialize());
                logs.Add("Battle Scene Initialize 3....");
                StartCoroutine(battleChangePhase(DataManager.BattleProgress.Phases.Begin, 0.0F));
                logs.Add("Battle Scene Initialize 4....");
            }
        }
        // The loading group is hidden, and 0.2 seconds pass before the loading UI clears. The
        // loading UI only exists on paths that went through the loading scene.
        if (UILoading.main != null)
        {
            UIX.groupLoading.toggle(false);
            yield return new WaitForSeconds(0.2F);
            UILoading.main.clear();
        }
        sceneOperationMode = SceneInitializeModes.None;
    }
    #endregion
    //----------------------------------------------------------------------------------------------------------------*/
    #region RegisterProcess
    //----------------------------------------------------------------------------------------------------------------*/
    public void registerEnter()
    {
        StartCoroutine(registerEnterProcess());
    }
    IEnumerator registerEnterProcess()
    {
        // The 0.6-second delay comes before the mode is set and the initialize scene starts
        // loading.
        yield return new WaitForSeconds(0.6F);

        sceneOperationMode = SceneInitializeModes.Register;
        UIInitialize.mode = UIInitialize.Modes.Login;
        // UIInitialize.mode is set before the load so the initialize scene can read it as it
        // starts. The extra end-of-frame wait comes before UIX and UIInitialize.main are touched.
        yield return SceneManager.LoadSceneAsync("scn000_Initialize");
        yield return new WaitForEndOfFrame();

        UIX.groupLogin.toggle(true);

        BGMControl.main.playBGM(BGMControl.Tracks.Track01, 3.0F);
        UIInitialize.main.loginMethod(1);
    }
    #endregion
    //----------------------------------------------------------------------------------------------------------------*/
    #region CharacterSelectProcess
    //----------------------------------------------------------------------------------------------------------------*/
    public void characterSelectEnter()
    {
        StartCoroutine(characterSelectEnterProcess());
    }
    IEnumerator characterSelectEnterProcess()
    {
        yield return new WaitForSeconds(0.6F);

        sceneOperationMode = SceneInitializeModes.CharacterSelect;
        // Shop data is requested in advance if it isn't initialized yet, and the code doesn't wait
        // for a reply.
        if (!PremiumShop.initialized) NetworkManager.main.reqShopData();

        UIInitialize.mode = UIInitialize.Modes.CharacterSelect;
        yield return SceneManager.LoadSceneAsync("scn000_Initialize");
        yield return new WaitForEndOfFrame();
        UIX.groupLogin.toggle(true);
        BGMControl.main.playBGM(BGMControl.Tracks.Track01, 3.0F);
        yield return new WaitForSeconds(0.4F);

        // Status text is shown for at least 1.2 seconds before the select screen setup, which is
        // awaited, and the screen opens 0.4 seconds after the status hides. enterSelectScreen
        // receives -1.
        UIInitialize.main.loginText_Status.text = "Loading Content...";
        UIInitialize.main.loginStatusGroupControl.toggle(true);
        yield return new WaitForSeconds(1.2F);

        yield return UICharacterManager.main.StartCoroutine(UICharacterManager.main.selectScreenInitialize());

        UIInitialize.main.loginStatusGroupControl.toggle(false);
        yield return new WaitForSeconds(0.4F);
        UICharacterManager.main.enterSelectScreen(-1);
    }
    #endregion
    //----------------------------------------------------------------------------------------------------------------*/
    #region LobbyProcess
    //----------------------------------------------------------------------------------------------------------------*/
    public void lobbyEnter(UILobby.Modes enterLobbyMode)
    {
        StartCoroutine(lobbyEnterProcess(enterLobbyMode));
    }
    IEnumerator lobbyEnterProcess(UILobby.Modes enterLobbyMode)
    {
        // The loading scene goes in first so that UILoading.main exists for the progress display
        // below.
        AsyncOperation asyncOp = SceneManager.LoadSceneAsync("scn001_Loading");
        yield return asyncOp;

        BGMControl.main.clearBGM(1.0F);

        //Initialize------------------------------------------------------------------------------------------
        lobbyStreamingComplete = false;
        lobbyLoadSceneComplete = false;
        // Polls once per frame until the loading scene's UI has registered itself.
        while (UILoading.main == null)
        {
            yield return new WaitForEndOfFrame();
        }
        UILoading.main.loadText_Status.text = "Waiting...";

        if (DataManager.dataAccount.accountType == DataStateAccount.AccountTypes.Guest) DataManager.SaveGuestData();

        if (GameManager.connectedToServer)
        {
            //서버 연결 끊김 방지
            {
                // Waits for DataManager to report that unit data was sent. It polls once per
                // second and gives up after 30 tries, about 30 seconds, then carries on either
                // way.
                var i = 0;
                while (!DataManager.unitDataSent && i < 30)
                {
                    yield return new WaitForSeconds(1.0f);
                    ++i;
                }
            }
        }
        DataManager.unitInitializeData();
        //---------------------------------------------------------------------------------------------------

        if (!PremiumShop.initialized) NetworkManager.main.reqShopData();
        if (DataManager.questUnlockCost == 0) NetworkManager.main.reqQuestUnlockCost();

        // Battle monsters and guests from any earlier scene are discarded before the new guest and
        // mercenary lists are built.
        monsterClear();
        guestClear();
        DataManager.createGuestList();
        DataManager.createMercenaryList();

        // Streaming asset bundle update-------------------------

        List<string> streamingAssetList = new List<string>();
        streamingAssetListUpdate(ref streamingAssetList, DataManager.assetGetStreamingBundleList_DefaultObject());
        streamingAssetListUpdate(ref streamingAssetList, DataManager.assetGetStreamingBundleList_Character(DataManager.dataAccount.getCurrentCharacter()));
        // Null guest slots are skipped. Mercenary entries have no null check, so each one must be
        // set.
        for (int guestsIdx = 0; guestsIdx < DataManager.guestList.Length; guestsIdx++)
        {
            if (DataManager.guestList[guestsIdx] != null)
                streamingAssetListUpdate(ref streamingAssetList, DataManager.assetGetStreamingBundleList_Character(DataManager.guestList[guestsIdx]));
        }
        for (int mercenaryIdx = 0; mercenaryIdx < DataManager.mercenaryList.Length; mercenaryIdx++)
        {
            streamingAssetListUpdate(ref streamingAssetList, DataManager.assetGetStreamingBundleList_Character(DataManager.mercenaryList[mercenaryIdx]));
        }
        streamingAssetListUpdate(ref streamingAssetList, DataManager.assetGetStreamingBundleList_BGM(BGMControl.Tracks.Track02));

        // Bundle streaming and the lobby scene load run at the same time. The mode and stayInLobby
        // are set before the scene load starts, so code in the lobby scene sees the lobby state.
        StartCoroutine(lobbyEnterProcess_CheckStreamingBundle(streamingAssetList));

        sceneOperationMode = SceneInitializeModes.Lobby;
        UILobby.mode = enterLobbyMode;
        stayInLobby = true;
        StartCoroutine(lobbyEnterProcess_CheckLoadScene());
        while (!lobbyStreamingComplete || !lobbyLoadSceneComplete) yield return new WaitForEndOfFrame();

        yield return new WaitForEndOfFrame();

        // Lobby pools and the avatar preview are awaited in order. The scene initializer is
        // started last and not awaited.
        BGMControl.main.playBGM(BGMControl.Tracks.Track02, 3.0F);
        yield return StartCoroutine(ObjectPoolInitialize(true));
        float objectPoolInitializationTime = Time.realtimeSinceStartup;
        yield return StartCoroutine(UILobby.main.avpInitialize());

        StartCoroutine(sceneInitializeProcess(0));
    }
    /// <summary>
    /// Appends only names not already in the list and keeps first-seen order. [a, b] plus [b, c]
    /// gives [a, b, c].
    /// </summary>
    public void streamingAssetListUpdate(ref List<string> list, string[] additionalList)
    {
        for (int i = 0; i < additionalList.Length; i++)
        {
            if (!list.Contains(additionalList[i]))
            {
                list.Add(additionalList[i]);
            }
        }
    }
    IEnumerator lobbyEnterProcess_CheckStreamingBundle(List<string> streamingAssetList)
    {
        lobbyStreamingComplete = false;
        float checkStartTime = Time.realtimeSinceStartup;

        UILoading.main.progressSetStreamingBundleList(streamingAssetList.ToArray(), true);
        // Preloading runs on DataManager.main's coroutine host, and this coroutine waits for it
        // before raising the flag.
        yield return DataManager.main.StartCoroutine(DataManager.main.assetBundlePreloading(streamingAssetList.ToArray()));

        lobbyStreamingComplete = true;
    }

    IEnumerator lobbyEnterProcess_CheckLoadScene()
    {
        lobbyLoadSceneComplete = false;
        float checkStartTime = Time.realtimeSinceStartup;

        // Raises lobbyLoadSceneComplete only after the async load of the lobby scene finishes.
        yield return SceneManager.LoadSceneAsync("scn003_Lobby");

        lobbyLoadSceneComplete = true;
    }
    #endregion
    //----------------------------------------------------------------------------------------------------------------*/
    #region BattleProcess
    //----------------------------------------------------------------------------------------------------------------*/
    public void stageEnter(int stageID)
    {
        StartCoroutine(stageEnterProcess(stageID));
    }

    IEnumerator stageEnterProcess(int stageID)
    {
        // As with the lobby, the loading scene goes in first so UILoading.main can show bundle
        // progress.
        AsyncOperation asyncOp = SceneManager.LoadSceneAsync("scn001_Loading");
        yield return asyncOp;

        BGMControl.main.clearBGM(1.0F);

        if (!PremiumShop.initialized) NetworkManager.main.reqShopData();

        monsterClear();

        List<string> streamingAssetList = new List<string>();

        // The stamina request is sent without waiting for a reply.
        NetworkManager.main.reqUpdateStamina(DataManager.dataAccount.chaPlayingSlot, 10, stageID);
        // Battle state is reset before the stage data loads. The phase None keeps battleUpdate
        // idle until Begin is set later.
        MonAI.GlobalAIThink = true;
        battleWaiting = false;
        DataManager.battleProgress.phase = DataManager.BattleProgress.Phases.None;
        DataManager.battleData = DataBase.AccessData<DataBaseBattle>(stageID);

        streamingAssetList.AddRange(DataManager.assetGetStreamingBundleList_Monster(DataManager.battleData));
        string battleSceneName = string.Empty;
        // Picks a random battle scene from the level tier described at battleSceneRandomRange.
        if (DataManager.dataAccount.getCurrentCharacter().lv < 12)
        {
            battleSceneName = battleSceneList[UnityEngine.Random.Range(0, battleSceneRandomRange[0])];
        }
        else if (DataManager.dataAccount.getCurrentCharacter().lv < 24)
        {
            battleSceneName = battleSceneList[UnityEngine.Random.Range(0, battleSceneRandomRange[1])];
        }
        else
        {
            battleSceneName = battleSceneList[UnityEngine.Random.Range(0, battleSceneRandomRange[2])];
        }
        // The scene bundle name is the lowercased scene name, so "scn104_Mission" becomes
        // "asb_scn104_mission.unity3d".
        string sceneBundleName = "asb_" + battleSceneName.ToLower() + ".unity3d";
        streamingAssetList.Add(sceneBundleName);
        streamingAssetList.AddRange(DataManager.assetGetStreamingBundleList_BGM(BGMControl.Tracks.Track06));

        UILoading.main.progressSetStreamingBundleList(streamingAssetList.ToArray(), false);
        yield return DataManager.main.StartCoroutine(DataManager.main.assetBundlePreloading(streamingAssetList.ToArray()));
        logs.Add("Load Asset Complete....");
        sceneOperationMode = SceneInitializeModes.Battle;
        stayInLobby = false;

        // In the editor the scene is loaded by name. Otherwise the first scene path in the loaded
        // bundle is used. If the bundle isn't loaded or holds no scenes, no scene load happens and
        // setup continues in the current scene.
        if (Application.isEditor)
        {
            yield return SceneManager.LoadSceneAsync(battleSceneName);
        }
        else if (DataManager.assetBundleLoaded.ContainsKey(sceneBundleName))
        {
            string[] scenePaths = DataManager.assetBundleLoaded[sceneBundleName].GetAllScenePaths();
            if (scenePaths.Length > 0)
            {
                string lastSceneName = Path.GetFileNameWithoutExtension(scenePaths[0]);
                yield return new WaitForEndOfFrame();
                yield return SceneManager.LoadSceneAsync(lastSceneName);
            }
        }
        // The play UI and EffectRoot are created after the battle scene load, so they live in that
        // scene and the pools built next can parent under EffectRoot.
        Instantiate<GameObject>(Resources.Load<GameObject>("GUI/Prefabs/objUIPlay"));
        EffectRoot = new GameObject("EffectRoot").transform;
        EffectRoot.position = Vector3.zero;
        yield return StartCoroutine(ObjectPoolInitialize(false));
        logs.Add("Efx Pool Complete....");
        //=================================================================================================
        //groundCollider Create---------------------------------------------------------------------------
        PlatformController.CreateGroundColliderSet();
        //=================================================================================================

        StartCoroutine(sceneInitializeProcess(stageID));
    }
    //Stage Initializing
    IEnumerator stageInitialize()
    {
        // Battle parameters for the mercenary and the character are reset before either unit is
        // spawned.
        DataManager.mercenaryBattleParameterInitialize();
        DataManager.characterBattleParameterInitialize();

        ChaDirector otherCha;
        if (DataManager.mercenaryEnabled)
        {
            // The player is created first so ChaDirector.main is set before the mercenary. Both
            // must report ready before the stage counts as initialized.
            ChaDirector changeCha = createNewCharacterFromSlot(DataManager.dataAccount.chaPlayingSlot, sceneOperationMode);
            otherCha = createNewMercenary();
            while (!changeCha.isReady || !otherCha.isReady) yield return new WaitForEndOfFrame();
        }
        else
        {
            otherCha = createNewCharacterFromSlot(DataManager.dataAccount.chaPlayingSlot, sceneOperationMode);
            while (!otherCha.isReady) yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();
    }
    //Battle Initializing
    IEnumerator battleInitialize()
    {

        DataManager.battleParameterInitialize();

        // Zeroing the cache times makes the first alive-count call in Play recount straight away.
        stageMonsterTotalAliveLastCheck = 0;
        stageMonsterTotalAliveLastTime = 0;
        stageMinionTotalAliveLastCheck = 0;
        stageMinionTotalAliveLastTime = 0;

        float battleInitializationTime = Time.realtimeSinceStartup;
        yield return StartCoroutine(battleCreateMonsterPool());

    }


    /// <summary>
    /// Counts every state entry with Hp above zero, bosses included. Defeated monsters keep their
    /// entries, so the count relies on Hp alone. Between refreshes it returns the cached value.
    /// </summary>
    int stageGetMonsterTotalAlive()
    {
        if (Time.time - stageMonsterTotalAliveLastTime > 0.1F)
        {
            stageMonsterTotalAliveLastTime = Time.time;
            int monsterAlive = 0;
            foreach (var monsterData in DataManager.monsterState)
            {
                if (monsterData.Value.Hp > 0) monsterAlive++;
            }
            stageMonsterTotalAliveLastCheck = monsterAlive;
            return stageMonsterTotalAliveLastCheck;
        }
        return stageMonsterTotalAliveLastCheck;
    }

    /// <summary>
    /// Same throttled count, with bosses left out.
    /// </summary>
    int stageGetMinionTotalAlive()
    {
        if (Time.time - stageMinionTotalAliveLastTime > 0.1F)
        {
            stageMinionTotalAliveLastTime = Time.time;
            int minionAlive = 0;
            foreach (var monsterData in DataManager.monsterState)
            {
                if (monsterData.Value.Hp > 0 && !monsterData.Value.isBoss) minionAlive++;
            }
            stageMinionTotalAliveLastCheck = minionAlive;
            return stageMinionTotalAliveLastCheck;
        }
        return stageMinionTotalAliveLastCheck;
    }

    //Monster-Pool Creating
    public IEnumerator battleCreateMonsterPool()
    {
        battleCreateMonsterPoolProgressing = true;
        // Pools are built for the block of three groups that contains the current group, minus
        // groups already passed. At index 4 the block starts at 3 and ends before 6, so groups 4
        // and 5 are loaded. At index 0, groups 0, 1 and 2 are loaded.
        int pursueMinGroup = (int)(DataManager.battleProgress.groupDataCurrentIndex / 3) * 3;
        int pullUpTo = (pursueMinGroup + 3);
        List<int> monLoadedDatas = new List<int>();


        for (int groupsIdx = 0; groupsIdx < DataManager.battleData.groups.Count; groupsIdx++)
        {
            if (groupsIdx < DataManager.battleProgress.groupDataCurrentIndex
                || groupsIdx < pursueMinGroup || groupsIdx >= pullUpTo)
            {
                continue;
            }
            for (int spawnIdx = 0; spawnIdx < DataManager.battleData.groups[groupsIdx].spawnMonsters.Count; spawnIdx++)
            {
                int monId = DataManager.battleData.groups[groupsIdx].spawnMonsters[spawnIdx].monsterID;
                // Each monster id is pooled once per call, however many groups spawn it.
                if (monLoadedDatas.Contains(monId)) continue;
                monLoadedDatas.Add(monId);
                createMonsterPool(monId, 2);
                int breakCount = 0;
                // After each minion pool is requested, the code polls every 0.25 seconds until the
                // pool reaches its startSize. It stops waiting after 60 extra polls, about 15
                // seconds, and moves on.
                yield return new WaitForSeconds(0.25F);
                while (!monPool.ContainsKey(monId) || monPool[monId].pool.Count < monPool[monId].startSize)
                {
                    breakCount++;
                    if (breakCount > 60) break;
                    yield return new WaitForSeconds(0.25F);
                }
            }
            // Boss pools hold one monster and get a single 0.25-second pause, with no fill check.
            if (DataManager.battleData.groups[groupsIdx].spawnBossEnabled)
            {
                int bossId = DataManager.battleData.groups[groupsIdx].spawnBoss.monsterID;
                if (!monLoadedDatas.Contains(bossId))
                {
                    monLoadedDatas.Add(bossId);
                    createMonsterPool(DataManager.battleData.groups[groupsIdx].spawnBoss.monsterID, 1);
                    yield return new WaitForSeconds(0.25F);
                }
            }
        }
        List<GameObject> preloadTarget = new List<GameObject>();
        List<AudioClip> preloadAudio = new List<AudioClip>();
        for (int idx = 0; idx < monLoadedDatas.Count; idx++)
        {
            DataBase.AccessData<DataBaseMonster>(monLoadedDatas[idx]).getPreload(ref preloadTarget, ref preloadAudio);
        }
        float preloadStartTime = Time.realtimeSinceStartup;

        // Every preload prefab not yet pooled gets a 10-slot pool under EffectRoot. A throwaway
        // instance lives for one frame and is then destroyed. The ContainsKey check skips
        // duplicates shared by several monsters.
        for (int idx = 0; idx < preloadTarget.Count; idx++)
        {
            if (SkillSystem.ObjPool.ContainsKey(preloadTarget[idx])) continue;
            GameObject temporary = GameObject.Instantiate(preloadTarget[idx], Vector3.zero, Quaternion.identity);
            SkillSystem.ObjPool.Add(preloadTarget[idx], new ObjectPool(preloadTarget[idx], 10, true, true, false, ClientManager.EffectRoot));
            yield return new WaitForEndOfFrame();
            GameObject.Destroy(temporary);
        }

        battleCreateMonsterPoolProgressing = false;
    }
    /// <summary>
    /// Empties the contents of every monster pool and every skill effect pool. Both dictionaries
    /// keep their entries.
    /// </summary>
    public IEnumerator battleClearMonsterPool()
    {
        foreach (var monPoolData in monPool)
        {
            monPoolData.Value.clearPool();
        }
        foreach (var effect in SkillSystem.ObjPool)
        {
            effect.Value.ClearPool();
        }
        yield return new WaitForEndOfFrame();
        Debug.Log(monPool.Count);
        yield return new WaitForEndOfFrame();
    }
    //Main-Update
    void battleUpdate()
    {
        // Only the Play phase does per-frame work. Nothing runs while the phase is None or the
        // player is in the lobby.
        if (DataManager.battleProgress.phase == DataManager.BattleProgress.Phases.None || ClientManager.stayInLobby) return;
        switch (DataManager.battleProgress.phase)
        {
            case DataManager.BattleProgress.Phases.Initialize:
                break;
            case DataManager.BattleProgress.Phases.Begin:
                break;
            case DataManager.BattleProgress.Phases.Play:
                battleUpdatePhase_Play();
                threadCharacter_Update();
                DataManager.characterBattleParameter.updateOverdrivePointGainMultiplier();
                break;
            case DataManager.BattleProgress.Phases.End:
                break;
            case DataManager.BattleProgress.Phases.PostProcess:
                break;
            default:
                break;
        }
    }

    //----------------------------------------------------------------------------------------------------------------*/
    void battleUpdatePhase_Play()
    {
        // battleWaiting pauses all wave, spawn and end checks during the boss defeat sequence.
        if (battleWaiting)
        {
            return;
        }
        // Read per current group. It is updated in the same frame if the boss spawns below.
        bool bossAlreadySpawn = DataManager.battleProgress.bossAlreadySpawn[DataManager.battleProgress.groupDataCurrentIndex];
        // The countdown only ends the battle once the current group's boss has spawned. Before
        // that, a time stock at or below zero has no effect.
        if (DataManager.battleProgress.timeCountdownEnabled)
        {
            DataManager.battleProgress.DeleteTimeStock(Time.deltaTime);
            if (!DataManager.battleProgress.battleEnd && DataManager.battleProgress.timeStock <= 0.0F)
            {
                if (bossAlreadySpawn)
                {
                    DataManager.battleProgress.battleEnd = true;
                }
            }
        }
        stageGetMonsterTotalAlive();
        stageGetMinionTotalAlive();

        // The End phase starts when no monsters are alive, the battle is flagged ended and the
        // boss has spawned. The changing-phase guard avoids starting a second transition on later
        // frames.
        if (stageMonsterTotalAliveLastCheck == 0 && DataManager.battleProgress.battleEnd && bossAlreadySpawn != false)
        {
            if (!battleChangingPhase)
            {
                StartCoroutine(battleChangePhase(DataManager.BattleProgress.Phases.End, 0.0F));
            }
        }
        else if (!DataManager.battleProgress.battleEnd)
        {
            bool spawnBossEnabled = DataManager.battleData.groups[DataManager.battleProgress.groupDataCurrentIndex].spawnBossEnabled;

            // The current pattern has spawned its full amount. Wave bookkeeping waits until every
            // minion is dead.
            if (DataManager.battleProgress.spawnMonsterTotalInCurrentPattern >= DataManager.battleProgress.getSpawnPatternAmount()) //현재 웨이브의 몬스터 생성이 끝났을때
            {
                if (stageMinionTotalAliveLastCheck == 0)
                {
                    // The boss spawns when the group's first wave is cleared, that is, while
                    // spawnTotalWaveInGroup is still 0, and only if the group has a boss that
                    // hasn't appeared yet.
                    if (DataManager.battleProgress.spawnTotalWaveInGroup == 0)
                    {
                        if (spawnBossEnabled && !bossAlreadySpawn)
                        {
                            Debug.LogWarning("Let's Spawn Boss !!!!!!!");
                            int monsterGenId = DataManager.monsterGenerateID();
                            int monsterBaseId = DataManager.battleData.groups[DataManager.battleProgress.groupDataCurrentIndex].spawnBoss.monsterID;
                            MonDirector monsterDirector = createNewMonster(true, new Vector3(ChaDirector.main.thisTransform.position.x + 10.0F, 0, 0), monsterGenId, monsterBaseId);
                            bossAlreadySpawn = DataManager.battleProgress.bossAlreadySpawn[DataManager.battleProgress.groupDataCurrentIndex] = true;
                            UIPlay.main.warnOpen(monsterDirector);
                            // The cached monster count goes up by one so the check below doesn't
                            // see zero in this same frame and advance the group before the new
                            // boss is counted.
                            stageMonsterTotalAliveLastCheck++;
                        }
                    }
                    DataManager.battleProgress.waveClearAtTime = Time.time;
                    Debug.LogWarning("End of the wave......");
                    DataManager.battleProgress.moveNextPattern();
                    DataManager.battleProgress.spawnMonsterTotalInCurrentPattern = 0;
                    DataManager.battleProgress.clearWaveTotal++;
                    DataManager.battleProgress.spawnTotalWaveInGroup++;
                }
                // The group advances only once the boss of the current group has spawned and
                // nothing is alive. For example, after the boss dies and its final wave is
                // cleared, both counts are 0 and setNextGroup runs.
                if (stageMonsterTotalAliveLastCheck == 0 && stageMinionTotalAliveLastCheck == 0)
                {
                    if (bossAlreadySpawn)
                    {
                        DataManager.battleProgress.setNextGroup();
                        Debug.LogWarning("Start Next Group " + DataManager.battleProgress.groupDataCurrentIndex);
                    }
                }
            }
            else if ((Time.time - DataManager.battleProgress.waveClearAtTime) >= DataManager.battleProgress.spawnWaveInterval[DataManager.battleProgress.groupDataCurrentIndex]
                && DataManager.battleProgress.spawnMonsterEnabled) //가만히 있지 않고 웨이브 당겨짐이 감지된다면
            {
                if (CameraControl.main.stageDisplayMode == CameraControl.DisplayStageModes.Move)
                {
                    CameraControl.main.changeStageParameter(CameraControl.DisplayStageModes.Battle);
                    Debug.LogWarning("Enter New wave......");
                }
                // Spawns at most one monster per spawnUnitInterval, 10 units ahead of the player.
                // The last spawn time advances even when battleSpawnMonsterID returns -1 and
                // nothing spawns.
                if ((Time.time - DataManager.battleProgress.spawnMonsterLastTime) >= DataManager.battleProgress.spawnUnitInterval[DataManager.battleProgress.groupDataCurrentIndex])
                {
                    DataManager.battleProgress.spawnMonsterLastTime = Time.time;
                    int monsterGenId = DataManager.monsterGenerateID();
                    int monsterBaseId = DataManager.battleSpawnMonsterID();
                    if (monsterBaseId > -1)
                    {
                        createNewMonster(false, new Vector3(ChaDirector.main.thisTransform.position.x + 10.0F, 0, 0), monsterGenId, monsterBaseId);
                        DataManager.battleProgress.spawnMonsterTotal++;
                        DataManager.battleProgress.spawnMonsterTotalInCurrentPattern++;
                        // Both cached counts go up so the pattern and alive checks count the new
                        // monster before the next recount.
                        stageMonsterTotalAliveLastCheck++;
                        stageMinionTotalAliveLastCheck++;
                    }
                }
            }
            else
            {
                // Between waves, once the field is empty and the player starts moving, the camera
                // returns to move framing and the wave report opens with false.
                if (stageMonsterTotalAliveLastCheck == 0 && stageMinionTotalAliveLastCheck == 0)
                {
                    if (CameraControl.main.stageDisplayMode == CameraControl.DisplayStageModes.Battle
                        && ChaDirector.main.isMoving == true)
                    {
                        CameraControl.main.changeStageParameter(CameraControl.DisplayStageModes.Move);
                        UIPlay.main.StartCoroutine(UIPlay.main.waveReportOpenProcess(false));
                    }
                }
            }
        }
        // When spawning is disabled, any remaining minions are removed. This check runs whether or
        // not the battle has ended.
        if (!DataManager.battleProgress.spawnMonsterEnabled && stageMinionTotalAliveLastCheck > 0)
        {
            ProcessManager.monsterMinionEliminateAll();
        }
    }

    /// <summary>
    /// Locks the play UI, then pauses the wave logic for a fixed 5.8 seconds. The HUD hides after 2
    /// seconds, and the lock clears and any block stance ends at the close.
    /// </summary>
    public void battleWaitingBossDie()
    {
        //보상처리
        UIPlay.main.Lock();
        StartCoroutine(battleWaitingBossDieProcess());
    }
    IEnumerator battleWaitingBossDieProcess()
    {
        battleWaiting = true;

        yield return new WaitForSeconds(2.0f);
        UIPlay.main.hudPlayToggle(false);
        yield return new WaitForSeconds(3.8F);
        UIPlay.main.locking = false;
        if (ChaDirector.main.isBlocking)
        {
            ChaDirector.main.recBlockFinish();
        }
        battleWaiting = false;
    }
    //----------------------------------------------------------------------------------------------------------------*/

    public IEnumerator battleChangePhase(DataManager.BattleProgress.Phases newPhase, float additionalDelay)
    {
        if (!battleChangingPhase)
        {
            battleChangingPhase = true;
            yield return new WaitForSeconds(additionalDelay);
            switch (newPhase)
            {
                case DataManager.BattleProgress.Phases.Initialize:
                    //Battle Phase Process : Initialize
                    DataManager.battleProgress.phase = newPhase;
                    break;

                // Begin plays the battle music, shows the start banners and the HUD, then moves to
                // Play about 1.74 seconds after the delay.
                case DataManager.BattleProgress.Phases.Begin:
                    //Battle Phase Process : Begin
                    DataManager.battleProgress.phase = newPhase;
                    yield return new WaitForSeconds(0.24F);
                    BGMControl.main.playBGM(BGMControl.Tracks.Track06, 2.4F);
                    UIX.groupBattleEventStart.toggle(true);
                    UIX.groupStageEventBG.toggle(true);
                    yield return new WaitForSeconds(1.5F);
                    UIPlay.main.hudPlayToggle(true);
                    // The guard is cleared before the nested Play call because that call checks
                    // the flag synchronously when started. Otherwise it would be rejected.
                    battleChangingPhase = false;
                    StartCoroutine(battleChangePhase(DataManager.BattleProgress.Phases.Play, 0.0F));
                    break;

                case DataManager.BattleProgress.Phases.Play:
                    //Battle Phase Process : Play
                    DataManager.battleProgress.phase = newPhase;
                    // Entering Play unlocks the UI and starts base HP regeneration. The
                    // regeneration loop stops by itself when the phase changes.
                    UIPlay.main.locking = false;
                    StartCoroutine(threadCharacter_HPRegeneration());
                    break;

                case DataManager.BattleProgress.Phases.End:
                    //Battle Phase Process : End
                    DataManager.battleProgress.phase = newPhase;
                    UIPlay.main.Lock();
                    yield return new WaitForSeconds(1.7F);
                    UIPlay.main.hudPlayToggle(false);
                    // The longer 6.2-second pause is chosen from the group's spawnBossEnabled
                    // setting, not from a live check on the boss.
                    bool bossIsAlive = DataManager.battleData.groups[DataManager.battleProgress.groupDataCurrentIndex].spawnBossEnabled;
                    if (bossIsAlive)
                    {
                        yield return new WaitForSeconds(6.2f);
                    }
                    else
                    {
                        yield return new WaitForSeconds(0.1f);
                    }
                    UIX.groupBattleEventEnd.toggle(true);
                    UIX.groupStageEventBG.reset();
                    UIX.groupStageEventBG.toggle(true);
                    BGMControl.main.clearBGM(2.0F);
                    yield return new WaitForSeconds(1.5F);

                    // As in Begin, the guard is cleared first so the chained PostProcess request
                    // is accepted.
                    battleChangingPhase = false;
                    StartCoroutine(battleChangePhase(DataManager.BattleProgress.Phases.PostProcess, 0.0F));
                    break;

                case DataManager.BattleProgress.Phases.PostProcess:
                    //Battle Phase Process : Finish & Post Process
                    DataManager.battleProgress.phase = newPhase;
                    UIPlay.main.StartCoroutine(UIPlay.main.waveReportOpenProcess(true));
                    break;

            }
            battleChangingPhase = false;
        }
    }
    #endregion
    //----------------------------------------------------------------------------------------------------------------*/
    #region Battle Process - CharacterParameter HP Regeneration & etcThings

    public IEnumerator threadCharacter_HPRegeneration()
    {
        // Once per second in Play, a living character gains floor(HPMax × rate), capped at HPMax.
        // With HPMax 500 and rate 0.01 that is 5 HP per second. The first tick comes one second
        // after start.
        while (DataManager.battleProgress.phase == DataManager.BattleProgress.Phases.Play)
        {
            yield return new WaitForSeconds(1.0f);
            if (DataManager.characterBattleParameter.HP > 0)
            {
                generateHPBase = Mathf.FloorToInt(DataManager.characterBattleParameter.HPMax * DataManager.characterBattleParameter.HPRegenerationRate);
                if (DataManager.characterBattleParameter.HP + generateHPBase > DataManager.characterBattleParameter.HPMax) { DataManager.characterBattleParameter.HP = DataManager.characterBattleParameter.HPMax; }
                else { DataManager.characterBattleParameter.HP += generateHPBase; }
            }
        }
    }

    /// <summary>
    /// Handles only per-second HP recovery items. Point items add floor(value); other items add
    /// that percent of HPMax, so value 5 with HPMax 800 adds 40. The first tick applies at once and
    /// the loop runs round(time) ticks in total, at least one. For example, time 3 ticks at 0, 1
    /// and 2 seconds. Unlike base regeneration, this doesn't check whether HP is above zero.
    /// </summary>
    public IEnumerator threadItem_HPRegeneration(DataBaseItemUsable.Effect itemEfx)
    {
        if (itemEfx.effectType == DataBaseItemUsable.Effect.Types.HPRecovery && itemEfx.timeDefine == DataBaseItemUsable.Effect.Times.PerSecond)
        {
            int loopCount = 0;
            while (DataManager.battleProgress.phase == DataManager.BattleProgress.Phases.Play)
            {
                if (itemEfx.valueDefine == DataBaseItemUsable.Effect.Values.Point)
                {
                    generateHPItem = Mathf.FloorToInt(itemEfx.value);
                }
                else
                {
                    generateHPItem = Mathf.FloorToInt(DataManager.characterBattleParameter.HPMax * (itemEfx.value * 0.01F));
                }
                if (DataManager.characterBattleParameter.HP + generateHPItem > DataManager.characterBattleParameter.HPMax) { DataManager.characterBattleParameter.HP = DataManager.characterBattleParameter.HPMax; }
                else { DataManager.characterBattleParameter.HP += generateHPItem; }

                loopCount++;
                if (loopCount >= Mathf.RoundToInt(itemEfx.time)) break;
                yield return new WaitForSeconds(1.0f);
            }
        }
    }

    void threadCharacter_Update()
    {
        // The hit combo resets to zero after 1.2 seconds with no hit. The level is then
        // recalculated from the current count.
        if ((Time.time - DataManager.characterBattleParameter.hitLastTime) > 1.2f) { DataManager.characterBattleParameter.hitCount = 0; }
        DataManager.characterBattleParameter.updateHitCountLevel();
    }
    #endregion
    //----------------------------------------------------------------------------------------------------------------*/
    #region OnDamage Efx Initialize
    void displayUnitOnDamageEfx(Component damagerComponent, UnitDirector attackerDirector, bool attackerEfxOnDmgFlag, int[] attackerEfxOnDmgList, bool overrideDamageSFX, bool overrideDamageSFXOnElement, bool criticalFlag, Element.types element, Vector3 damagePos, Vector3 damageWorldDirection)
    {
        // Decides whether pooled damage effects should play their own override sound. That happens
        // when the action forces it, or when an element is present and the action allows element
        // overrides. Otherwise the attacker's random hit sound plays, if it has any hit clips.
        if (attackerEfxOnDmgFlag)
        {
            bool overrideDamageSFXFlag = false;
            if (overrideDamageSFX)
            {
                overrideDamageSFXFlag = true;
            }
            else if (element != Element.types.None && overrideDamageSFXOnElement == true)
            {
                overrideDamageSFXFlag = true;
            }
            else
            {
                overrideDamageSFXFlag = false;
                if (attackerDirector != null)
                {
                    if (attackerDirector.sfxAttackHits.Length > 0)
                    {
                        playSFXUnitDamage(attackerDirector);
                    }
                }
            }
            for (int damageIdx = 0; damageIdx < attackerEfxOnDmgList.Length; damageIdx++)
            {
                // Entries of -1 in the effect id list are skipped.
                if (attackerEfxOnDmgList[damageIdx] > -1)
                {
                    GameObject damageEffect = EffectDamagePool.Load(attackerEfxOnDmgList[damageIdx], damagePos, Quaternion.LookRotation(damageWorldDirection, Vector3.up), overrideDamageSFXFlag, criticalFlag, element);
                    // An effect carrying an aura tint passes its color, speed and delay to the
                    // damaged object through SendMessage. Objects without an efxAuraTint receiver
                    // ignore it.
                    if (damageEffect != null && damageEffect.GetComponent<EffectAuraTint>())
                    {
                        EffectAuraTint effectAuraTint = damageEffect.GetComponent<EffectAuraTint>();
                        damagerComponent.gameObject.SendMessage("efxAuraTint", new EffectAuraTint.Data(effectAuraTint.tintColor, effectAuraTint.tintSpeed, effectAuraTint.delay), SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
    }
    void playSFXUnitDamage(UnitDirector unitDirector)
    {
        // Random.Range with int bounds excludes the upper bound, so every clip index from 0 to
        // Length-1 can be picked.
        AudioSFXLaunch.launchSFX(unitDirector.transform.position, unitDirector.sfxAttackHits[UnityEngine.Random.Range(0, unitDirector.sfxAttackHits.Length)], 1.0F, true);
    }
    void unitRecDamage_CameraShake(UnitDirector attackerDirector)
    {
        // The shake effect spawns at the attacker's controller center and is parented under
        // EffectRoot.
        GameObject cameraShake = Instantiate(Resources.Load("Efx/Damage/objEfxDamage_CameraShake"), attackerDirector.transform.position + attackerDirector.unitControl.center, Quaternion.identity) as GameObject;
        cameraShake.transform.parent = EffectRoot;
    }
    #endregion
    /*==============================================================================================================*/
    #region ObjectPool Initialize
    //----------------------------------------------------------------------------------------------------------------*/
    public IEnumerator ObjectPoolInitialize(bool isLobby)
    {
        // The battle path rebuilds every battle pool from scratch. SkillSystem.ObjPool is replaced
        // here, before battleCreateMonsterPool fills it with monster effects. The lobby path only
        // creates the move-dust pool.
        if (!isLobby)
        {
            chaEfxPools_LandingDust = new ObjectPool("Efx/Move/Pool/objEfxMove_LandingDust", 2, true, true, true, EffectRoot);
            chaEfxPools_Block = new ObjectPool("Efx/Damage/objEfxDamage_Block", 8, true, true, true, EffectRoot);
            chaEfxPools_GatheringCrystal = new ObjectPool("Efx/Mobile/objEfxCrystal_Gather", 36, true, true, true, EffectRoot);
            chaEfxPools_Continue = new ObjectPool("Efx/Mobile/objEfxContinue", 2, true, true, true, EffectRoot);
            chaEfxPools_OverdriveStart = new ObjectPool("Efx/Mobile/objEfxOverdriveStart", 2, true, true, true, EffectRoot);
            chaEfxPools_XceedStart = new ObjectPool("Efx/Mobile/objEfxXceedStart", 2, true, true, true, EffectRoot);
            SkillSystem.ObjPool = new Dictionary<GameObject, ObjectPool>();
            dmgPool_Clear();
            dmgPool_Create();
            EffectDamagePool.Clear();
            // The damage effect pools created depend on the current character's class.
            int[] damagePoolList = DataBaseCharacter.getDamagePoolList(DataManager.dataAccount.getCurrentCharacter().classType);
            for (int poolIdx = 0; poolIdx < damagePoolList.Length; poolIdx++)
            {
                EffectDamagePool.Create(damagePoolList[poolIdx]);
            }
            // The defeat queue is reset. Then 36 defeat effects are instantiated and EndEffect is
            // called on each, with nothing enqueued here directly.
            efxMonsterDefeat.Clear();
            efxMonsterDefeat = new Queue<GameObject>();
            GameObject objDefeatTemplate = Resources.Load<GameObject>("Efx/Defeat/objEfx_MonsterDefeatGold");
            for (int defeatIdx = 0; defeatIdx < 36; defeatIdx++)
            {
                GameObject objDefeat = Instantiate<GameObject>(objDefeatTemplate);
                objDefeat.GetComponent<EffectMonsterDefeat>().EndEffect();
            }
            yield return new WaitForSeconds(0.25F);
        }
        chaEfxPools_MoveDust = new ObjectPool("Efx/Move/Pool/objEfxMove_RunDust", 4, true, true, true, EffectRoot);
    }
    #endregion
    /*==============================================================================================================*/
    #region DamagerRenderer Initialize
    //----------------------------------------------------------------------------------------------------------------*/
    public static void dmgPool_Create()
    {
        // Builds 12 damage-number renderers up front.
        dmgPool = new Queue<DamageRenderer>();
        GameObject objDamageRenderer = Resources.Load("GUI/Efx/Prefabs/objGUIEfx_Damage") as GameObject;
        for (int createIndex = 0; createIndex < 12; createIndex++)
        {
            dmgPool.Enqueue(Instantiate<GameObject>(objDamageRenderer).GetComponent<DamageRenderer>());
        }
    }
    //----------------------------------------------------------------------------------------------------------------*/
    public static void dmgShow(int dmgNumber, damagePointTypes dmgType, Vector3 worldPosition, Vector3 worldDirection)
    {
        // When every renderer is in use, one more is instantiated, so the pool grows by one per
        // shortage and is never trimmed.
        if (dmgPool.Count == 0)
        {
            GameObject objDamageRenderer = Resources.Load("GUI/Efx/Prefabs/objGUIEfx_Damage") as GameObject;
            dmgPool.Enqueue(Instantiate<GameObject>(objDamageRenderer).GetComponent<DamageRenderer>());
        }
        DamageRenderer dmgObj = dmgPool.Dequeue();
        dmgObj.Show(dmgNumber, dmgType, worldPosition, worldDirection);
    }
    //----------------------------------------------------------------------------------------------------------------*/
    public static void dmgPoolReturn(DamageRenderer dmgObj)
    {
        // Returned renderers go to the back of the queue for reuse, and the queue has no cap.
        dmgPool.Enqueue(dmgObj);
    }
    //----------------------------------------------------------------------------------------------------------------*/
    private static void dmgPool_Clear()
    {
        dmgPool.Clear();
        dmgPool = new Queue<DamageRenderer>();
    }
    #endregion
    #region Loader Function for LocalizeManager
    //----------------------------------------------------------------------------------------------------------------*/
    public static LocalizeManager loadLocalize(string groupName)
    {
        // The cache key joins the group name and language with "@". "Menu" in a language printed
        // as English loads "DataBase/Localize/localizeMenu@English". A missing asset caches null,
        // and that null is returned on every later call.
        string lKey = string.Format("{0}@{1}", groupName, GameManager.language.ToString());
        if (!localizeData.ContainsKey(lKey))
        {
            localizeData.Add(lKey, Resources.Load<LocalizeManager>("DataBase/Localize/localize" + lKey));
        }
        return localizeData[lKey];
    }
    //----------------------------------------------------------------------------------------------------------------*/
    public static Sprite getItemIcon(int baseID)
    {
        // Each icon call goes through assetLoad for the shared icon data asset. preloadIconData
        // makes the same call ahead of time.
        return DataManager.assetLoad<DataIcon>("asb_icon.unity3d", "iconData", "Assets/Bundles/Icon/iconData.asset").getItemIcon(baseID);
    }
    //----------------------------------------------------------------------------------------------------------------*/
    public static Sprite getSkillIcon(int baseID)
    {
        return DataManager.assetLoad<DataIcon>("asb_icon.unity3d", "iconData", "Assets/Bundles/Icon/iconData.asset").getSkillIcon(baseID);
    }
    //----------------------------------------------------------------------------------------------------------------*/
    public static void preloadIconData()
    {
        DataManager.assetLoad<DataIcon>("asb_icon.unity3d", "iconData", "Assets/Bundles/Icon/iconData.asset");
    }
    //----------------------------------------------------------------------------------------------------------------*/
    public static AudioClip getBGM(BGMControl.Tracks track)
    {
        // The track number is padded to two digits, so track 2 gives "asb_bgm02.unity3d",
        // "bgmTrack02" and ".../BGM02/bgmTrack02.ogg".
        return DataManager.assetLoad<AudioClip>(string.Format("asb_bgm{0:00}.unity3d", (int)track)
            , string.Format("bgmTrack{0:00}", (int)track)
            , string.Format("Assets/Bundles/BGM/BGM{0:00}/bgmTrack{0:00}.ogg", (int)track));
    }
    #endregion
    /*==============================================================================================================*/
    #region Script Runtime Process
    //----------------------------------------------------------------------------------------------------------------*/
    #region Sound System
    //----------------------------------------------------------------------------------------------------------------*/
    private void updateSound()
    {
        // When sound is disabled, the master listener volume drops to zero. UI sound sources
        // follow the SFX toggle and volume. Each music source's volume is its own base level times
        // the user music volume, so 0.8 × 0.5 gives 0.4.
        AudioListener.volume = Config.userConfig.soundEnabled ? Config.userConfig.soundVolume : 0.0F;
        for (int sfxScriptIndex = 0; sfxScriptIndex < UISound.audioSources.Length; sfxScriptIndex++)
        {
            UISound.audioSources[sfxScriptIndex].mute = Config.userConfig.sfxEnabled ? false : true;
            UISound.audioSources[sfxScriptIndex].volume = Config.userConfig.sfxVolume;
        }
        for (int sfxScriptIndex = 0; sfxScriptIndex < BGMControl.sourceControl.Length; sfxScriptIndex++)
        {
            BGMControl.sourceControl[sfxScriptIndex].mute = Config.userConfig.bgmEnabled ? false : true;
            BGMControl.sourceControl[sfxScriptIndex].volume = BGMControl.sourceControlVolume[sfxScriptIndex] * Config.userConfig.bgmVolume;
        }
    }
    #endregion

    //----------------------------------------------------------------------------------------------------------------*/
    #endregion
    /*==============================================================================================================*/
    #region Enum Define

    //딜 데미지
    public enum damagePointTypes
    {
        /// <summary>
        /// The critical checks in the damage handlers match only values 1 and 3.
        /// </summary>
        playerDamage = 0x00,
        playerCriticalDamage = 0x01,
        monsterDamage = 0x02,
        monsterCriticalDamage = 0x03,
        Heal = 0x04,
        Block = 0x05,
    }

    //----------------------------------------------------------------------------------------------------------------*/
    #endregion
    #region Debugging;
    //==============================================================================================================*/
    #region Debug

    //----------------------------------------------------------------------------------------------------------------*/
    public string GetBytesReadable(long i)
    {
        // Get absolute value
        long absolute_i = (i < 0 ? -i : i);
        // Determine the suffix and readable value
        string suffix;
        double readable;

        // The magnitude is compared against powers of 1024 from 2^60 down to 2^10. The signed
        // value is then shifted 10 bits less than the unit and divided by 1024, keeping up to
        // three decimals. 1,572,864 passes the 2^20 check, shifts to 1536, divides to 1.5 and
        // prints "1.5 MB". 2048 prints "2 KB", and 512 prints "512 B".
        if (absolute_i >= 0x1000000000000000) // Exabyte
        {
            suffix = "EB";
            readable = (i >> 50);
        }
        else if (absolute_i >= 0x4000000000000) // Petabyte
        {
            suffix = "PB";
            readable = (i >> 40);
        }
        else if (absolute_i >= 0x10000000000) // Terabyte
        {
            suffix = "TB";
            readable = (i >> 30);
        }
        else if (absolute_i >= 0x40000000) // Gigabyte
        {
            suffix = "GB";
            readable = (i >> 20);
        }
        else if (absolute_i >= 0x100000) // Megabyte
        {
            suffix = "MB";
            readable = (i >> 10);
        }
        else if (absolute_i >= 0x400) // Kilobyte
        {
            suffix = "KB";
            readable = i;
        }
        else
        {
            return i.ToString("0 B"); // Byte
        }
        // Divide by 1024 to get fractional value
        readable = (readable / 1024);
        // Return formatted number with suffix
        return readable.ToString("0.### ") + suffix;
    }
    //----------------------------------------------------------------------------------------------------------------*/
    void debugFPSCalculate()
    {
        // Counts frames until more than one real second has passed, then divides. 61 frames over
        // 1.02 seconds gives about 59.8. Because fpsLastInterval starts at 0, the first sample
        // covers the time since startup.
        fpsFrames++;
        float fpsTimeNow = Time.realtimeSinceStartup;
        if (fpsTimeNow > fpsLastInterval + fpsUpdateInterval)
        {
            fpsRate = fpsFrames / (fpsTimeNow - fpsLastInterval);
            fpsFrames = 0;
            fpsLastInterval = fpsTimeNow;
        }
    }
    #endregion
    //----------------------------------------------------------------------------------------------------------------*/
    #endregion
}
