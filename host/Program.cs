// The Unity player's part (no Unity here, and no scene files): the scenes and prefabs the game
// loads by name, each a short list of objects and the components on them; Main loads
// scn000_Initialize and reads the player's commands (UnityEngine.PlayerCommands).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    static void Main()
    {
        // Prefabs the code loads by path, with the components it then gets from them.
        Resources.RegisterPrefab("System/objProcessManager", () =>
        {
            // The scene's ads settings: a game id, in test mode (the ads stand-in then has a test ad ready).
            GameObject go = Build("objProcessManager", new[] { typeof(ClientManager), typeof(NetworkManager), typeof(DataManager),
                typeof(StoreManager), typeof(AdsManager), typeof(BGMControl), typeof(GoogleAnalyticsV4) });
            go.GetComponent<AdsManager>().unityAds_Android_GameID = "1000000";
            go.GetComponent<AdsManager>().unityAds_TestMode = true;
            return go;
        });
        Prefab("System/objGlobal", typeof(Process));
        Prefab("GUI/Prefabs/objUIGroup_Notice", typeof(UINotice));
        Prefab("GUI/Prefabs/objUIPlay", typeof(UIPlay));
        Prefab("GUI/Efx/Prefabs/objGUIEfx_Damage", typeof(DamageRenderer));
        Prefab("Efx/Defeat/objEfx_MonsterDefeatGold", typeof(EffectMonsterDefeat));
        Prefab("Efx/AbnormalState/Prefabs/objEfxAbn_032", typeof(EffectAbnormalState));
        Prefab("Units/Prefabs/objCharacterController", typeof(ChaDirector), typeof(CharacterController),
            typeof(ChaCustom), typeof(ChaEffect));
        Prefab("Units/Prefabs/objMonsterController", typeof(MonDirector), typeof(CharacterController), typeof(MonCustom),
            typeof(MonStats), typeof(MonEffect), typeof(MonAI), typeof(MonDamageControl));

        // The bundles' assets the code loads by name (a bundle's asset loads as Resources does): the
        // three characters' templates and naked parts, and the default weapons and outfits.
        for (int i = 1; i <= 3; i++)
        {
            string cha = "obj" + DataBaseCharacter.shortNames[i] + DataBaseCharacter.getTypeKey((DataBaseCharacter.types)(i * 100));
            Resources.RegisterPrefab(cha, () => Skeleton(Build(cha, new[] { typeof(Animation), typeof(ChaAnimation), typeof(PreSetupCharacter) })));
            Prefab("obj" + DataBaseCharacter.shortNames[i] + "_Hair00", typeof(Animation), typeof(PreSetupHair));
            Prefab(cha + "_NkdHead", typeof(SkinnedMeshRenderer), typeof(PreSetupEquipment));
            Prefab(cha + "_NkdBody", typeof(SkinnedMeshRenderer), typeof(PreSetupEquipment));
            Prefab("objWpn" + DataBaseCharacter.defaultWeapon[i - 1], typeof(PreSetupWeapon));
            Prefab("objWpn" + DataBaseCharacter.defaultWeaponAvatar[i - 1], typeof(PreSetupWeapon));
            Prefab("objEqm" + DataBaseCharacter.defaultEquipment[i - 1], typeof(SkinnedMeshRenderer), typeof(PreSetupEquipment));
            Prefab("objEqm" + DataBaseCharacter.defaultEquipmentAvatar[i - 1], typeof(SkinnedMeshRenderer), typeof(PreSetupEquipment));
        }
        // The models of every weapon and outfit the shipped data holds.
        foreach (string file in System.IO.Directory.GetFiles(System.IO.Path.Combine(Resources.root, "DataBase/ItemEquip"), "*.json"))
        {
            DataBaseItemEquipment item = DataBase.AccessData<DataBaseItemEquipment>(int.Parse(System.IO.Path.GetFileNameWithoutExtension(file).Substring(11)));
            if (item.type < DataBaseItemEquipment.Types.Armor)
            {
                Prefab("objWpn" + item.accessId, typeof(PreSetupWeapon));
            }
            else
            {
                Prefab("objEqm" + item.accessId, typeof(SkinnedMeshRenderer), typeof(PreSetupEquipment));
            }
        }

        // Scenes: their root objects and components; the characters standing in them are the controller prefab.
        Scene("scn000_Initialize", () =>
        {
            Component[] ui = Root("01_UI", typeof(UIInitialize), typeof(UICharacterManager));
            Set(ui[1], "avpChaObject", Characters(3));
            Set(ui[1], "shopObject", Shop());
        });
        Scene("scn001_Loading", () => Root("01_UI", typeof(UILoading)));
        Scene("scn003_Lobby", () =>
        {
            Set(Root("01_UI", typeof(UILobby), typeof(UICustomize))[1], "shopObject", Shop());
            Root("_01_Camera/Main Camera", typeof(Camera), typeof(CameraControl));
            Component[] path = Root("Pathfinder", typeof(Pathfinder));
            Set(path[0], "lobbyPlayer_ChaObject", Characters(1)[0]);
            Set(path[0], "lobbyGuest_ChaObject", Characters(Blanks));
            Set(path[0], "lobbyAvatarPreview_ChaObject", Characters(3));
            // The 15 spots the lobby's other players stand at, a metre apart, each half a metre either way, in two rows.
            GuestSpawnPoint[] spots = new GuestSpawnPoint[15];
            for (int i = 0; i < spots.Length; i++)
            {
                spots[i] = Root("GuestSpawnPoint" + i, typeof(GuestSpawnPoint))[0].GetComponent<GuestSpawnPoint>();
                spots[i].transform.position = new Vector3(i - 7f, 0f, 0f);
                spots[i].xOffset = 0.5f;
                spots[i].depthSet = new Vector2(0f, 1f);
            }
            Set(path[0], "lobbyGuestSpawnPoint", spots);
        });
        foreach (string mission in new[] { "104", "108", "109", "112", "120", "128", "131", "132", "136", "140" })
        {
            Scene("scn" + mission + "_Mission", () => Root("Pathfinder", typeof(Pathfinder)));
        }

        SceneManager.LoadNow("scn000_Initialize");
        PlayerCommands.Run(Console.In);
    }

    static void Prefab(string path, params Type[] components)
    {
        Resources.RegisterPrefab(path, () => Build(path.Substring(path.LastIndexOf('/') + 1), components));
    }

    static void Scene(string name, System.Action build)
    {
        SceneManager.Register(name, build);
    }

    // A scene's root object: built whole, then woken (Awake sees its fields set, as in Unity).
    static Component[] Root(string name, params Type[] components)
    {
        GameObject live = UnityEngine.Object.Instantiate(PlayerLoop.BuildAsset(() => Build(name, components)));
        live.name = name.Split('/')[0];
        Component[] found = new Component[components.Length];
        for (int i = 0; i < components.Length; i++)
        {
            found[i] = live.GetComponentsInChildren(components[i])[0];
        }
        return found;
    }

    // An object and its components; "parent/child" puts them on a child of a bare parent.
    static GameObject Build(string name, Type[] components)
    {
        string[] path = name.Split('/');
        GameObject root = new GameObject(path[0]);
        GameObject go = root;
        if (path.Length > 1)
        {
            go = new GameObject(path[1]);
            go.transform.SetParent(root.transform, false);
        }
        foreach (Type t in components)
        {
            go.AddComponent(t);
        }
        foreach (Component c in go.GetComponents<MonoBehaviour>())
        {
            Fill(c, 0);
        }
        foreach (SkinnedMeshRenderer skin in go.GetComponentsInChildren<SkinnedMeshRenderer>(true))
        {
            skin.sharedMesh = new Mesh();
        }
        return root;
    }

    // The shop panel both the character select and the lobby make from a prefab they point at.
    static GameObject Shop()
    {
        return PlayerLoop.BuildAsset(() => Build("objUIShop", new[] { typeof(UIShop) }));
    }

    // A character template's skeleton (the bones the code looks up by name) and the clips
    // ChaAnimation plays by name (in the lobby with a "_" before), each one second long.
    static GameObject Skeleton(GameObject template)
    {
        string[] clips = { "ActIdle", "ActRelax0", "ActRelax1", "ActRelax2", "ActRelax3", "MoveRunMax", "MoveBreak", "MoveFloat",
            "JumpUpMax", "JumpUp2", "JumpMidMax", "JumpDownMax", "JumpLand", "LobbySSIdle", "LobbySSSelected", "LobbyOSIdle",
            "LobbyOSRelax", "LobbyOSInspect", "CostumeIdlePS", "CostumeRelax", "CostumeIdleMerc" };
        foreach (string clip in clips)
        {
            foreach (string name in new[] { clip, "_" + clip })
            {
                AnimationClip blank = new AnimationClip();
                blank.SetCurve("", typeof(Transform), "localPosition.x", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 0f)));
                template.GetComponent<Animation>().AddClip(blank, name);
            }
        }
        Transform[] bones = template.GetComponent<PreSetupCharacter>().bones;
        string[] names = { "B_Head", "B_Spine2", "B_R_Weapon", "B_L_Weapon" };
        for (int i = 0; i < names.Length; i++)
        {
            bones[i].name = names[i];
        }
        return template;
    }

    static GameObject[] Characters(int count)
    {
        GameObject[] list = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            list[i] = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Units/Prefabs/objCharacterController"));
            list[i].SetActive(false);
        }
        return list;
    }

    static void Set(Component c, string field, object value)
    {
        c.GetType().GetField(field).SetValue(c, value);
    }

    // ---- the filler: what a scene sets on its objects' serialized fields, blank ----

    // Every array of references gets this many blank elements (the lobby's 15 guest spots are the most the code indexes).
    const int Blanks = 16;
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    // Each serialized field left null (or an empty array) gets what Unity's serializer or a scene would give it: a string
    // "", an empty list, a new serializable object, and for a reference a blank placeholder: a
    // component on the same object when there is one, else a new child object of the field's name
    // carrying it; a collider (it would take part in physics) and, of the game's own scripts, all
    // but the UI ones (UI*) are only ever the object's own.
    static void Fill(Component c, int depth)
    {
        List<FieldInfo> unset = new List<FieldInfo>();
        for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(Fields))
            {
                object value = f.GetValue(c);
                if ((value == null || (value is Array && ((Array)value).Length == 0)) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized)
                {
                    unset.Add(f);
                }
            }
        }
        // A script with one panel (a CanvasGroup) has its other parts inside the panel.
        List<FieldInfo> panels = unset.FindAll(f => f.FieldType == typeof(CanvasGroup));
        Transform parent = c.transform;
        if (panels.Count == 1)
        {
            panels[0].SetValue(c, Blank(typeof(CanvasGroup), panels[0].Name, c, parent, depth));
            parent = ((CanvasGroup)panels[0].GetValue(c)).transform;
            unset.Remove(panels[0]);
        }
        foreach (FieldInfo f in unset)
        {
            f.SetValue(c, Blank(f.FieldType, f.Name, c, parent, depth));
        }
    }

    static object Blank(Type type, string name, Component owner, Transform parent, int depth)
    {
        if (type == typeof(string))
        {
            return "";
        }
        if (type.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(type.GetElementType()))
        {
            Array array = Array.CreateInstance(type.GetElementType(), Blanks);
            for (int i = 0; i < Blanks; i++)
            {
                array.SetValue(Blank(type.GetElementType(), name + i, owner, parent, depth), i);
            }
            return array.GetValue(0) != null ? array : Array.CreateInstance(type.GetElementType(), 0);
        }
        if (type.IsArray)
        {
            return Array.CreateInstance(type.GetElementType(), 0);
        }
        if (!typeof(UnityEngine.Object).IsAssignableFrom(type))
        {
            bool serializable = type.IsSerializable || type.Namespace == "UnityEngine" || typeof(IList).IsAssignableFrom(type);
            return serializable && type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : null;
        }
        if (type.IsAbstract || depth > 2)
        {
            return null;
        }
        if (typeof(ScriptableObject).IsAssignableFrom(type))
        {
            return ScriptableObject.CreateInstance(type);
        }
        if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
        {
            Component near = typeof(Component).IsAssignableFrom(type) && !typeof(Transform).IsAssignableFrom(type) ? owner.GetComponent(type) : null;
            if (near != null || typeof(Collider).IsAssignableFrom(type) || (type.Assembly != typeof(GameObject).Assembly && !type.Name.StartsWith("UI")))
            {
                return near;
            }
            GameObject go = new GameObject(name);
            go.AddComponent<RectTransform>();
            go.transform.SetParent(parent, false);
            if (type == typeof(GameObject))
            {
                return go;
            }
            if (type.Assembly != typeof(GameObject).Assembly)
            {
                go.AddComponent<UnityEngine.UI.Image>();
            }
            Component c = typeof(Transform).IsAssignableFrom(type) ? go.transform : go.AddComponent(type);
            if (c is MonoBehaviour)
            {
                Fill(c, depth + 1);
            }
            return c;
        }
        return type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : null;
    }
}
