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
        Prefab("GUI/Prefabs/objUIGroup_Notice", typeof(UINotice));
        Resources.RegisterPrefab("GUI/Prefabs/objUIPlay", () =>
        {
            GameObject play = Build("objUIPlay", new[] { typeof(UIPlay) });
            Set(play.GetComponent<UIPlay>(), "shopObject", Shop());
            return play;
        });
        Prefab("GUI/Efx/Prefabs/objGUIEfx_Damage", typeof(DamageRenderer));
        Resources.RegisterPrefab("Efx/Defeat/objEfx_MonsterDefeatGold", () =>
        {
            GameObject crystal = Build("objEfx_MonsterDefeatGold", new[] { typeof(EffectMonsterDefeat) });
            EffectMonsterDefeat defeat = crystal.GetComponent<EffectMonsterDefeat>();
            defeat.crystalBlend = Curve(0f, 0f, 1f, 1f);
            defeat.crystalBounce = new[] { Curve(0f, 0f, 0.5f, 1f, 1f, 0f), Curve(0f, 0f, 0.3f, 1f, 1f, 0f) };
            return crystal;
        });
        Prefab("Efx/AbnormalState/Prefabs/objEfxAbn_032", typeof(EffectAbnormalState));
        Resources.RegisterPrefab("Units/Prefabs/objCharacterController", () =>
        {
            GameObject controller = Build("objCharacterController", new[] { typeof(ChaDirector), typeof(CharacterController), typeof(ChaCustom), typeof(ChaEffect) });
            // The renderers and flares ChaCustom collects itself from the parts it puts on.
            ChaCustom custom = controller.GetComponent<ChaCustom>();
            custom.headRenderers = custom.wprRenderers = custom.wplRenderers = custom.faceUpperRenderers = custom.faceLowerRenderers = new Renderer[0];
            custom.headLensFlare = custom.wprLensFlare = custom.wplLensFlare = new LensFlare[0];
            return controller;
        });
        Resources.RegisterPrefab("Units/Prefabs/objMonsterController", () =>
        {
            GameObject controller = Build("objMonsterController", new[] { typeof(MonDirector), typeof(CharacterController), typeof(MonCustom),
                typeof(MonStats), typeof(MonEffect), typeof(MonAI), typeof(MonDamageControl) });
            controller.layer = LayerMask.NameToLayer("Monster");
            MonDirector director = controller.GetComponent<MonDirector>();
            director.monEvent = null;
            director.AttachCoreNode = null;
            director.LabelNode = director.DropItemNode = director._coreParent = null;
            controller.GetComponent<MonCustom>().monMaterial = controller.GetComponent<MonCustom>().monCoreMaterial = null;
            return controller;
        });
        // The monsters' bundle prefabs (asb_mon{id}): a model with its clips and motion curves, and a right-hand weapon trigger.
        foreach (int mon in new[] { 10001, 10002, 10003 })
        {
            string name = string.Format("objMon{0:000000}", mon);
            Resources.RegisterPrefab(name, () => Monster(Build(name, new[] { typeof(Animation), typeof(MonAnimation), typeof(PreSetupMonster), typeof(SkinnedMeshRenderer) })));
        }
        Resources.RegisterPrefab("objMonEfx010002_01", () => Shot("objMonEfx010002_01"));
        Resources.RegisterPrefab("objMonEfx010003_01", () => Shot("objMonEfx010003_01"));
        for (int i = 1; i <= 3; i++)
        {
            Resources.RegisterPrefab(string.Format("Efx/Skill/Character/Shared/Prefabs/objEfxSkill_S_XceedBG_{0:0000}", i * 100), () =>
            {
                GameObject background = Build("objEfxSkill_S_XceedBG/BG", new[] { typeof(MeshRenderer) });
                background.GetComponentsInChildren<MeshRenderer>(true)[0].material = new Material();
                return background;
            });
        }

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
            Scene("scn" + mission + "_Mission", () =>
            {
                Root("_01_Camera/Main Camera", typeof(Camera), typeof(CameraControl));
                Root("Pathfinder", typeof(Pathfinder));
            });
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

    // The shop panel the character select, the lobby and the battle make from a prefab they point at.
    static GameObject Shop()
    {
        return PlayerLoop.BuildAsset(() => Build("objUIShop", new[] { typeof(UIShop) }));
    }

    // A character template's skeleton (the bones the code looks up by name) and the clips
    // ChaAnimation plays by name (in the lobby with a "_" before), each one second long; the battle's
    // clips with their motion curves, the attacks' chain and effect times.
    static GameObject Skeleton(GameObject template)
    {
        string[] clips = { "ActIdle", "ActRelax0", "ActRelax1", "ActRelax2", "ActRelax3", "MoveRunMax", "MoveBreak", "MoveFloat",
            "JumpUpMax", "JumpUp2", "JumpMidMax", "JumpDownMax", "JumpLand", "LobbySSIdle", "LobbySSSelected", "LobbyOSIdle",
            "LobbyOSRelax", "LobbyOSInspect", "CostumeIdlePS", "CostumeRelax", "CostumeIdleMerc" };
        string[] battle = { "ActIdle", "ActRelax0", "ActRelax1", "ActRelax2", "ActRelax3", "MoveRunMin", "MoveRunMax", "MoveBreak",
            "MoveSprint", "MoveFloat", "JumpUpMax", "JumpUp2", "JumpMidMax", "JumpDownMax", "JumpLand", "Atk00", "Atk01", "Skill00",
            "ActHurtGround", "ActHurtAir", "ActBounceForward", "ActBounceBackward", "ActBounceForwardEnd", "ActBounceBackwardEnd",
            "ActFallForward", "ActFallBackward", "ActAwakeForward", "ActAwakeBackward", "ActBlockGround", "ActBlockAir", "ActDodge",
            "ActMercDashForward", "ActMercDashBackward" };
        foreach (string clip in clips)
        {
            Clips(template.GetComponent<Animation>(), clip, "_" + clip);
        }
        Clips(template.GetComponent<Animation>(), battle);
        PreSetupCharacter setup = template.GetComponent<PreSetupCharacter>();
        setup.animationName = battle;
        setup.animationMontionCurve = Array.ConvertAll(battle, Motion);
        setup.atkAnimationName = new[] { "Atk00", "Atk01", "Skill00" };
        setup.atkAnimationChainTriggerTime = new[] { 0.5f, 0.5f, 0.6f };
        setup.atkAnimationEfxTriggerTime = new[] { 0.3f, 0.3f, 0.3f };
        Transform[] bones = template.GetComponent<PreSetupCharacter>().bones;
        string[] names = { "B_Head", "B_Spine2", "B_R_Weapon", "B_L_Weapon" };
        for (int i = 0; i < names.Length; i++)
        {
            bones[i].name = names[i];
        }
        bones[2].localPosition = new Vector3(0f, 1f, 0.5f); // the right hand, held out in front
        return template;
    }

    // A monster's model: its clips and motion curves, the attacks' times, and the weapon trigger its attacks hit with.
    static GameObject Monster(GameObject model)
    {
        string[] clips = { "ActIdle", "MoveRunMin", "MoveRunMax", "JumpStart", "JumpUp", "JumpMid", "JumpDown", "JumpLand", "ActHurtGround",
            "ActHurtAir", "ActBounceForward", "ActBounceBack", "ActFallForward", "ActFallBack", "ActFallLoop", "ActAwakeForward", "ActAwakeBack",
            "ActDead", "Turn_L", "Turn_R", "Ambush", "OpenAct", "Atk01" };
        Clips(model.GetComponent<Animation>(), clips);
        PreSetupMonster setup = model.GetComponent<PreSetupMonster>();
        setup.Height = 1.5f;
        setup.Radius = 0.5f;
        setup.objCore = setup.overrideDeadEfx = setup.efxCoreBreake = null;
        setup.AttachCoreNode = null;
        setup.coreMaterial = null;
        setup.DisplayDamagePoint.ShowPoint = setup.centerNode;
        setup.AnimationName = clips;
        setup.AnimationMontionCurve = Array.ConvertAll(clips, Motion);
        setup.atkAnimationName = new[] { "Atk01" };
        setup.atkAnimationChainTriggerTime = new[] { 0.6f };
        setup.atkAnimationBulletTriggerTime = new[] { 0.4f };
        setup.atkAnimationPreAtkTriggerTime = new[] { 0.1f };
        GameObject weapon = new GameObject("R_Weapon");
        weapon.layer = LayerMask.NameToLayer("Damage");
        weapon.transform.SetParent(model.transform, false);
        weapon.transform.localPosition = new Vector3(0f, 0.75f, 0.8f);
        CapsuleCollider trigger = weapon.AddComponent<CapsuleCollider>();
        trigger.isTrigger = true;
        trigger.radius = 0.5f;
        trigger.height = 1.5f;
        weapon.AddComponent<Rigidbody>().isKinematic = true;
        MonWeaponControl hand = weapon.AddComponent<MonWeaponControl>();
        hand.grabType = Weapon.grabTypes.RightHand;
        setup.AtkNode = new[] { hand };
        return model;
    }

    // A monster's shot (asb_mon010002, asb_mon010003): a skill that fires one straight bullet, with its sound, at the nearest enemy in
    // front, 8 m/s for 1.5 s.
    static GameObject Shot(string name)
    {
        GameObject shot = Build(name, new[] { typeof(SkillControl) });
        SkillControl skill = shot.GetComponent<SkillControl>();
        skill.UserType = UnitDirector.types.Monster;
        skill.TargetType = Skill.targetTypes.Enemy;
        skill.MaxDetectRadius = new Vector3(10f, 10f, 0f);
        skill.haveLifeTime = true;
        skill.LifeTime = new Vector3(2f, 2f, 0f);
        GameObject bullet = new GameObject("Bullet");
        bullet.layer = LayerMask.NameToLayer("Damage");
        bullet.transform.SetParent(shot.transform, false);
        bullet.transform.localPosition = new Vector3(0f, 0.8f, 0.5f);
        bullet.AddComponent<SphereCollider>().isTrigger = true;
        bullet.GetComponent<SphereCollider>().radius = 0.3f;
        bullet.AddComponent<Rigidbody>().isKinematic = true;
        SkillBulletStraight straight = bullet.AddComponent<SkillBulletStraight>();
        straight.Root = skill;
        straight.Speed = new Vector3(8f, 8f, 0f);
        straight.LifeTime = new Vector3(1.5f, 1.5f, 0f);
        straight.BulletLocalDirection = Vector3.forward;
        straight.childObj = new Component[0];
        straight.BulletRenderer = new Renderer[0];
        straight.BulletAudio = new[] { bullet.AddComponent<AudioSource>() };
        straight.BulletAudio[0].clip = AudioClip.Create("sfx" + name.Substring(3), 22050, 1, 44100, false);
        straight.BulletAnimation = new Animation[0];
        straight.BulletParticleSystem = new ParticleSystem[0];
        skill.ChildData.Add(new SkillControl.SkillChildData { Obj = bullet, StartTime = 0.1f, AutoTargetType = SkillControl.AutoTargetTypes.NearestInFront });
        return shot;
    }

    // Clips one second long, played by name.
    static void Clips(Animation animation, params string[] names)
    {
        foreach (string name in names)
        {
            AnimationClip blank = new AnimationClip();
            blank.SetCurve("", typeof(Transform), "localPosition.x", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 0f)));
            animation.AddClip(blank, name);
        }
    }

    // A clip's motion curves: no motion; an attack's damage switch is on from 0.2 s to 0.6 s.
    static UnitMotionCurve Motion(string clip)
    {
        UnitMotionCurve motion = new UnitMotionCurve();
        foreach (FieldInfo f in typeof(UnitMotionCurve).GetFields())
        {
            if (f.FieldType == typeof(AnimationCurve))
            {
                f.SetValue(motion, Curve(0f, f.Name == "Motion_Wrotate" ? 1f : 0f));
            }
        }
        if (clip.StartsWith("Atk") || clip.StartsWith("Skill"))
        {
            motion.SwitchRDamage = Curve(0f, 0f, 0.19f, 0f, 0.2f, 1f, 0.6f, 1f, 0.61f, 0f);
        }
        return motion;
    }

    // A curve through (time, value) pairs.
    static AnimationCurve Curve(params float[] points)
    {
        Keyframe[] keys = new Keyframe[points.Length / 2];
        for (int i = 0; i < keys.Length; i++)
        {
            keys[i] = new Keyframe(points[2 * i], points[2 * i + 1]);
        }
        return new AnimationCurve(keys);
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

    // A serializable object inside a script, as Unity's serializer gives it: its strings, curves, lists and
    // serializable objects are never null (its references are).
    static object Plain(object value, int depth)
    {
        if (value is IList || value.GetType().Namespace == "UnityEngine" || depth > 6)
        {
            return value;
        }
        for (Type t = value.GetType(); t != null && t != typeof(object); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(Fields))
            {
                if (f.GetValue(value) == null && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized
                    && !typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType))
                {
                    f.SetValue(value, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0)
                        : f.FieldType == typeof(string) ? "" : Blank(f.FieldType, f.Name, null, null, depth + 1));
                }
            }
        }
        return value;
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
            return serializable && type.GetConstructor(Type.EmptyTypes) != null ? Plain(Activator.CreateInstance(type), depth) : null;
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
