/*
 * Builds the game scene in code, then drives it from the console as a headless session. Main seeds
 * the random generator, calls BuildScene, runs ten seconds of frames, then reads one command per
 * line until end of input, "quit" or the engine quitting. Most commands find an object by path,
 * act on it through the event interfaces, and then run 0.2 seconds of frames so the effects land.
 * Run steps the engine one frame at a time and prints the names of the active pages whenever they
 * change. BuildScene must run first, since it sets _gameMgr, which Run and SetFlag read.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: builds the scene in code as loading it in Unity would, runs the frames headless and
/// reads the console's commands, one a line, with the screen printed as text.
/// Arguments: the scene name (Main, NewFantasyWorld or HK), then GameMgr's build flags by field
/// name (OldPackage, isTestPackage, BaiBao, NoAdPackage) or NAME=VALUE for another field.
/// </summary>
public static class GameStart
{
    /// <summary>
    /// Fixed frame length; Run turns seconds into a count of these, so 0.2 seconds is 6 frames and
    /// 10 seconds is 300.
    /// </summary>
    private const float FRAME = 1f / 30f;

    private static GameMgr _gameMgr;
    /// <summary>
    /// The last page string printed; starting empty means the first frame with any active page
    /// prints it.
    /// </summary>
    private static string _page = "";

    public static int Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "Main";
        // A fixed seed makes Random.Range draws repeat from one session to the next given the same
        // input, such as which of several events at one age ArithmeticMgr.DrawAge picks.
        UnityEngine.Random.InitState(0);
        BuildScene(scene, args);
        // Ten seconds of frames pass before the first command is read, which spans AdvicePage's
        // 1.5 second pause.
        Run(10f);
        string line;
        // The loop stops at end of input or once the engine reports it has quit; the quit command
        // breaks out below.
        while (!EngineLoop.HasQuit && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped without echo, so a script of
            // commands can carry its own notes.
            if (line == "" || line.StartsWith("#"))
            {
                continue;
            }
            // Each command is echoed before its output, so the log lines up with the script.
            Console.WriteLine("> " + line);
            if (line == "quit")
            {
                break;
            }
            // A failing command, such as a path with no object or a missing argument, prints its
            // message, and the loop goes on with the next line.
            try
            {
                Command(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
        // Quit is called only when the engine has not already quit.
        if (!EngineLoop.HasQuit)
        {
            EngineLoop.Quit();
        }
        // Flushed so buffered output is written before Main returns 0.
        Console.Out.Flush();
        return 0;
    }

    /// <summary>
    /// Runs the frames for this long, and prints the page whenever the shown page changes.
    /// </summary>
    private static void Run(float seconds)
    {
        // Math.Round picks the nearest frame count: FRAME gives 1 frame, while a wait of 0.01
        // seconds gives 0.3, which rounds to 0, so no frame runs.
        int frames = (int)Math.Round(seconds / FRAME);
        for (int i = 0; i < frames && !EngineLoop.HasQuit; i++)
        {
            EngineLoop.Step();
            // Names of the active pages joined with "+" in GamePage order; with Advice and Loading
            // both active it reads "Advice+Loading".
            string page = "";
            foreach (GameObject gamePage in _gameMgr.GamePage)
            {
                // Null entries are skipped, and activeSelf is tested rather than
                // activeInHierarchy, so a page counts by its own flag alone.
                if (gamePage != null && gamePage.activeSelf)
                {
                    page += (page == "" ? "" : "+") + gamePage.name;
                }
            }
            if (page != _page)
            {
                _page = page;
                Console.WriteLine("[page] " + page);
            }
        }
    }

    private static void Command(string line)
    {
        // At most three parts, so the third keeps its spaces: "type Path some words" sets the text
        // "some words".
        string[] parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        // The line is non-empty after trimming, so parts[0] exists; a missing later part throws
        // and is reported by Main's handler.
        switch (parts[0])
        {
            case "tap":
                Tap(Find(parts[1]));
                break;
            case "hold":
                Hold(Find(parts[1]), float.Parse(parts[2]));
                break;
            // Sets the text and fires onEndEdit as if editing had finished; with no third part the
            // text is empty.
            case "type":
                InputField input = Find(parts[1]).GetComponent<InputField>();
                input.text = parts.Length > 2 ? parts[2] : "";
                input.onEndEdit.Invoke(input.text);
                break;
            case "drag":
                Drag(Find(parts[1]), Find(parts[2]));
                break;
            case "key":
                // The name must match a KeyCode member exactly, such as "Escape", or Enum.Parse
                // throws.
                EngineLoop.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), parts[1]));
                break;
            case "wait":
                // wait runs its own frames and returns, so the usual extra 0.2 seconds is not
                // added.
                Run(float.Parse(parts[1]));
                return;
            case "pos":
                Console.WriteLine(parts[1] + " at " + Find(parts[1]).transform.position);
                return;
            case "focus":
                EngineLoop.Focus(parts[1] == "on");
                break;
            case "look":
                // look also finds inactive objects, so a hidden object can still be inspected.
                Look(Find(parts[1], true));
                return;
            // Only "ad error" matches here, passing code -1 and "no ad" to AdError; "ad" followed
            // by anything else falls to the default case.
            case "ad" when parts.Length > 1 && parts[1] == "error":
                XiaoMiSdk.AdError(-1, "no ad");
                break;
            case "screen":
                // Roots that are inactive themselves, such as Prefabs, are left out of the
                // listing.
                foreach (GameObject root in EngineLoop.Roots)
                {
                    if (root.activeSelf)
                    {
                        Screen(root.transform);
                    }
                }
                return;
            default:
                Console.WriteLine("unknown command: " + parts[0]);
                return;
        }
        // Commands that act on the scene get 6 frames, so listeners, two-frame pulses such as
        // ButtonLongPress's, and page changes settle before the next command.
        Run(0.2f);
    }

    /// <summary>
    /// A path from the root; NAME[i] picks the i-th child of that name. Nothing is created.
    /// </summary>
    private static GameObject Find(string path, bool inactive = false)
    {
        // A null found means the walk is still at the top, where the candidates are the scene
        // roots.
        Transform found = null;
        foreach (string part in path.Split('/'))
        {
            string name = part;
            int index = 0;
            int open = part.IndexOf('[');
            // A name must come before the bracket: for "Item[1]", open is 4 and the length 7, so
            // name is "Item" and Substring(5, 1) gives index 1.
            if (open > 0 && part.EndsWith("]"))
            {
                name = part.Substring(0, open);
                index = int.Parse(part.Substring(open + 1, part.Length - open - 2));
            }
            List<Transform> children = new List<Transform>();
            if (found == null)
            {
                foreach (GameObject root in EngineLoop.Roots)
                {
                    children.Add(root.transform);
                }
            }
            else
            {
                for (int i = 0; i < found.childCount; i++)
                {
                    children.Add(found.GetChild(i));
                }
            }
            // Matches are by exact name in child order; an index past the matches throws.
            List<Transform> named = children.FindAll(t => t.name == name);
            if (index >= named.Count)
            {
                throw new ArgumentException("no object at " + path);
            }
            found = named[index];
        }
        // By default the target must be active in the hierarchy, so tapping a hidden button fails
        // as real input would.
        if (!inactive && !found.gameObject.activeInHierarchy)
        {
            throw new ArgumentException("not active: " + path);
        }
        return found.gameObject;
    }

    private static PointerEventData Pointer(GameObject target)
    {
        // Moves the reported pointer position onto the target's world position before the event is
        // built.
        EngineLoop.MousePosition = target.transform.position;
        // No event system is attached; only the entered object and the raycast result are filled
        // in.
        PointerEventData data = new PointerEventData(null);
        data.pointerEnter = target;
        data.pointerCurrentRaycast = new RaycastResult { gameObject = target };
        return data;
    }

    /// <summary>
    /// A click goes to the first object up from the target with an interactable Button or a click
    /// handler, as Unity's event system sends it.
    /// </summary>
    private static void Tap(GameObject target)
    {
        PointerEventData data = Pointer(target);
        // Walks from the target up through its parents and stops at the first object that takes
        // the press.
        for (Transform t = target.transform; t != null; t = t.parent)
        {
            Button[] buttons = t.gameObject.GetComponents<Button>();
            // Only the first Button on an object is checked; when it is not interactable, the
            // search goes on to that object's handlers and then to its parent.
            if (buttons.Length > 0 && buttons[0].interactable)
            {
                buttons[0].onClick.Invoke();
                return;
            }
            IPointerClickHandler[] handlers = t.gameObject.GetComponents<IPointerClickHandler>();
            if (handlers.Length > 0)
            {
                foreach (IPointerClickHandler handler in handlers)
                {
                    handler.OnPointerClick(data);
                }
                return;
            }
            // An object with only pointer-down handlers gets a one-frame hold; for ButtonLongPress
            // that release comes before its 0.4 second mark, so it counts as a click.
            if (t.gameObject.GetComponents<IPointerDownHandler>().Length > 0)
            {
                Hold(t.gameObject, FRAME);
                return;
            }
        }
        // Printed when no object up to the root takes the press.
        Console.WriteLine("nothing to tap");
    }

    private static void Hold(GameObject target, float seconds)
    {
        // Press, then the given seconds of frames, then release: "hold Path 1" on ButtonLongPress
        // passes the 0.4 second mark mid-run, so onLongPress fires and the release sets the onUp
        // pulse.
        PointerEventData data = Pointer(target);
        foreach (IPointerDownHandler handler in target.GetComponents<IPointerDownHandler>())
        {
            handler.OnPointerDown(data);
        }
        Run(seconds);
        foreach (IPointerUpHandler handler in target.GetComponents<IPointerUpHandler>())
        {
            handler.OnPointerUp(data);
        }
    }

    private static void Drag(GameObject item, GameObject target)
    {
        // The sequence is down, 0.2 seconds, begin drag, one frame, pointer moved to the target
        // and drag, one frame, then drop on the target, end drag and up on the item.
        PointerEventData data = Pointer(item);
        data.pointerDrag = item;
        foreach (IPointerDownHandler handler in item.GetComponents<IPointerDownHandler>())
        {
            handler.OnPointerDown(data);
        }
        Run(0.2f);
        foreach (IBeginDragHandler handler in item.GetComponents<IBeginDragHandler>())
        {
            handler.OnBeginDrag(data);
        }
        Run(FRAME);
        EngineLoop.MousePosition = target.transform.position;
        foreach (IDragHandler handler in item.GetComponents<IDragHandler>())
        {
            handler.OnDrag(data);
        }
        Run(FRAME);
        // Before the drop, the entered object and the raycast point at the target instead of the
        // item.
        data.pointerEnter = target;
        data.pointerCurrentRaycast = new RaycastResult { gameObject = target };
        foreach (IDropHandler handler in target.GetComponents<IDropHandler>())
        {
            handler.OnDrop(data);
        }
        foreach (IEndDragHandler handler in item.GetComponents<IEndDragHandler>())
        {
            handler.OnEndDrag(data);
        }
        foreach (IPointerUpHandler handler in item.GetComponents<IPointerUpHandler>())
        {
            handler.OnPointerUp(data);
        }
    }

    /// <summary>
    /// One object's state: shown or not, its Image's sprite and colour, Text colour, sound playing.
    /// </summary>
    private static void Look(GameObject target)
    {
        // The path comes first, then shown or hidden by activeInHierarchy.
        string line = EngineLoop.PathOf(target.transform) + (target.activeInHierarchy ? " shown" : " hidden");
        foreach (Image image in target.GetComponents<Image>())
        {
            // Sprite names come from Sprites, such as "TalentIcon0", or "none" when no sprite is
            // set.
            line += " image=" + (image.sprite == null ? "none" : image.sprite.name) + " " + image.color;
        }
        foreach (Text text in target.GetComponents<Text>())
        {
            line += " text=" + text.color;
        }
        foreach (AudioSource audio in target.GetComponents<AudioSource>())
        {
            line += audio.isPlaying ? " playing" : " silent";
        }
        Console.WriteLine(line);
    }

    /// <summary>
    /// Every active Text's path and text, every active interactable Button's path and every muted
    /// AudioSource's path.
    /// </summary>
    private static void Screen(Transform t)
    {
        string path = EngineLoop.PathOf(t);
        // Only an object's first Text is printed.
        Text text = t.gameObject.GetComponents<Text>().Length > 0 ? t.gameObject.GetComponent<Text>() : null;
        if (text != null && !string.IsNullOrEmpty(text.text))
        {
            // Newlines are escaped so each Text stays on one output line.
            Console.WriteLine(path + ": " + text.text.Replace("\n", "\\n"));
        }
        Button[] buttons = t.gameObject.GetComponents<Button>();
        if (buttons.Length > 0 && buttons[0].interactable)
        {
            Console.WriteLine("[button] " + path);
        }
        AudioSource[] sources = t.gameObject.GetComponents<AudioSource>();
        // Only the first AudioSource's mute flag is checked.
        if (sources.Length > 0 && sources[0].mute)
        {
            Console.WriteLine("[muted] " + path);
        }
        for (int i = 0; i < t.childCount; i++)
        {
            // Recurses only into children that are active themselves, so hidden subtrees are left
            // out.
            if (t.GetChild(i).gameObject.activeSelf)
            {
                Screen(t.GetChild(i));
            }
        }
    }

    #region 场景

    /// <summary>
    /// Reuses an existing child of each name, the last one if several match, and creates any that
    /// are missing, so the same path twice returns the same object.
    /// </summary>
    private static GameObject Node(Transform parent, string path, bool active = true)
    {
        Transform current = parent;
        foreach (string name in path.Split('/'))
        {
            Transform child = null;
            for (int i = 0; current != null && i < current.childCount; i++)
            {
                if (current.GetChild(i).name == name)
                {
                    child = current.GetChild(i);
                }
            }
            // With no parent, the new object becomes a root.
            if (child == null)
            {
                child = new GameObject(name).transform;
                if (current != null)
                {
                    child.SetParent(current, false);
                }
            }
            current = child;
        }
        // Only the last node's active state is set; nodes made along the way stay active.
        current.gameObject.SetActive(active);
        return current.gameObject;
    }

    private static Sprite[] Sprites(int count, string name = "Sprite")
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            sprites[i] = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
            // Each sprite is named by its prefix and index, so Sprites(3, "OverBg") gives OverBg0,
            // OverBg1 and OverBg2, which look prints.
            sprites[i].name = name + i;
        }
        return sprites;
    }

    /// <summary>
    /// Sets a GameMgr field from the arguments: a bare name is true, NAME=VALUE any value.
    /// </summary>
    private static void SetFlag(string flag)
    {
        // Split at the first "=" only, so a value may itself contain "=".
        string[] pair = flag.Split('=', 2);
        // GetField without binding flags finds only public fields.
        FieldInfo field = typeof(GameMgr).GetField(pair[0]);
        if (field == null)
        {
            Console.WriteLine("unknown flag: " + pair[0]);
            return;
        }
        // A bare name stores true, which fits only a bool field; other types need NAME=VALUE,
        // converted with Convert.ChangeType, as "NAME=3" for an int field.
        object value = pair.Length > 1 ? Convert.ChangeType(pair[1], field.FieldType) : true;
        field.SetValue(_gameMgr, value);
    }

    /// <summary>
    /// GameRoot and its children with the scripts attached where their own lookups put them, and
    /// what the inspector holds; the prefabs are templates under an inactive root.
    /// </summary>
    private static void BuildScene(string scene, string[] args)
    {
        // The NewFantasyWorld scene uses the _F and _f object names and another talent card
        // layout, and has no ChoseWorldBg.
        bool fantasy = scene == "NewFantasyWorld";
        EngineLoop.BeginSceneLoad(scene);

        // The manager scripts sit on GameRoot; the GameMgr component is kept in _gameMgr for Run
        // and SetFlag.
        GameObject root = Node(null, "GameRoot");
        _gameMgr = root.AddComponent<GameMgr>();
        root.AddComponent<LocalDataMgr>();
        root.AddComponent<ADMgr>();
        root.AddComponent<UmengMgr>();
        root.AddComponent<ShareMgr>();
        root.AddComponent<TapAntiMgr>();
        root.AddComponent<HttpRequest>();
        root.AddComponent<UnityMainThread>();
        root.AddComponent<LoadReadTalent>();
        root.AddComponent<FriendsShipMgr>();
        Transform canvas = Node(root.transform, "Canvas").transform;
        // The menu music, playing on awake.
        canvas.gameObject.AddComponent<AudioSource>().Play();
        Transform audio = Node(root.transform, "Audio").transform;
        foreach (string name in new[] { "MainBtnAudio", "LoginAudio", "BackOrTanleAudio", "UpProperty", "UpLingYuanAudio", "MofaAudio", "XiuXianAudio" })
        {
            Node(audio, name).AddComponent<AudioSource>();
        }
        Node(root.transform, "Dialogs");
        // Prefabs starts inactive, so its children are templates whose scripts do not wake until a
        // clone is made under an active parent.
        Transform prefabs = Node(null, "Prefabs", false).transform;

        // 页面
        GameObject advice = Node(canvas, "Advice");
        // Advice is the only page active at start; AdvicePage moves the game to Loading after its
        // 1.5 second pause.
        advice.AddComponent<AdvicePage>();
        Node(advice.transform, "Text").AddComponent<Text>().text = "抵制不良游戏，拒绝盗版游戏。注意自我保护，谨防受骗上当。";
        GameObject loading = Node(canvas, "Loading", false);
        loading.AddComponent<LoadingPageUI>();
        Node(loading.transform, "Loding/Slider").AddComponent<Slider>();
        GameObject login = Node(canvas, "LoginPage", false);
        GameObject talent = Node(canvas, "TalentPage", false);
        GameObject property = Node(canvas, fantasy ? "PropertyPage_F" : "PropertyPage", false);
        GameObject playing = Node(canvas, "PlayingPage", false);
        GameObject experience = Node(canvas, "ExperiencePage", false);
        // The order is fixed: AttributeUI makes the run's page under GamePage[5], so index 5 must
        // stay PlayingPage.
        _gameMgr.GamePage = new[] { advice, loading, login, talent, property, playing, experience };

        Node(canvas, "NativeBanner", false);
        Node(canvas, "NativeInter", false);
        Node(canvas, "QuitText").AddComponent<Text>();
        Node(canvas, "NoticeBox", false);
        GameObject error = Node(canvas, "ErrorDialog", false);
        error.AddComponent<ErrorUI>();
        _gameMgr._errorObj = error;
        _gameMgr.TalentTips = Node(canvas, "TalentTips");
        // TalentTips starts as fully transparent white.
        _gameMgr.TalentTips.AddComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
        _gameMgr.HuManWin = Node(canvas, "HuManWin", false);
        _gameMgr.HuManLose = Node(canvas, "HuManLose", false);
        _gameMgr.adLoading = Node(canvas, "AdLoading", false);
        _gameMgr.TalentIcon = Sprites(5, "TalentIcon");
        _gameMgr.HeadAnim = Node(prefabs, "HeadAnim");
        // Both modal templates get the same children; the loop stores each in its own GameMgr
        // field.
        foreach (string name in new[] { "Modal", "Modal_F" })
        {
            GameObject modal = Node(prefabs, name);
            modal.AddComponent<ModlUI>();
            Node(modal.transform, "Bg/Title").AddComponent<Text>();
            Node(modal.transform, "Bg/Content").AddComponent<Text>();
            Node(modal.transform, "Bg/CloseBtn").AddComponent<Button>();
            if (name == "Modal")
            {
                _gameMgr.Modal = modal;
            }
            else
            {
                _gameMgr.Modal_F = modal;
            }
        }

        // 主菜单
        LoginUI loginUI = login.AddComponent<LoginUI>();
        loginUI.friendsBtn = Sprites(2);
        Node(login.transform, "Strengthen/JiyyuanTips", false);
        Node(login.transform, "FriendShip/FriendsShipGoldText", false);
        foreach (string name in new[] { "Other", "OtherY", "AgeAppropriateTips", "AgeTips" })
        {
            Node(login.transform, name, false);
        }
        Node(login.transform, "TextBox/Version").AddComponent<Text>();
        GameObject gift = Node(login.transform, "GiftCodeMod", false);
        GiftCodeUI giftCodeUI = gift.AddComponent<GiftCodeUI>();
        Node(gift.transform, "GiftBg/InputField").AddComponent<InputField>();
        // The second Node call returns the InputField object made on the line above and only sets
        // its position.
        Node(gift.transform, "GiftBg/InputField").transform.localPosition = new Vector3(0, 100, 0);
        Node(gift.transform, "EndPos").transform.localPosition = new Vector3(-300, 700, 0);
        giftCodeUI.prop = Node(prefabs, "PropBezierObj");
        giftCodeUI.prop.AddComponent<PropBezierObj>();
        if (!fantasy)
        {
            // Only the non-fantasy scene offers the world choice.
            Node(login.transform, "ChoseWorldBg", false).AddComponent<ChoseWorldBg>();
        }
        Node(login.transform, fantasy ? "LoadSavedBg_f" : "LoadSavedBg", false).AddComponent<LoadSavedBg>();

        // 天赋
        GameObject card = Node(prefabs, "TalentCard");
        card.AddComponent<TalentObjData>();
        card.AddComponent<TalentScripts>();
        // The fantasy card puts its Button directly under the card; the other puts it on Box, with
        // a hidden IsLocked beside its Button.
        if (fantasy)
        {
            Node(card.transform, "Button").AddComponent<Button>();
            Node(card.transform, "Button/Text").AddComponent<Text>();
        }
        else
        {
            Node(card.transform, "Box").AddComponent<Button>();
            Node(card.transform, "Box/Button/Text").AddComponent<Text>();
            Node(card.transform, "Box/IsLocked", false);
        }
        talent.AddComponent<TalentPage>().talentPrefab = card;
        Node(talent.transform, "ScrollView/Viewport/Content");

        // 一局
        property.AddComponent<AttributeUI>().playingPrefab = BuildPlayingUI(prefabs);

        // 强化
        Node(experience.transform, "AwardAdv", false);
        // ExperiencePage starts inactive, so ButtonLongPress's Awake, and with it Instence, waits
        // until that page is first shown.
        Node(experience.transform, "UnderButton/UpgradeExpBtn").AddComponent<ButtonLongPress>();
        ExperienceUI experienceUI = experience.AddComponent<ExperienceUI>();
        AttAniPool pool = experience.AddComponent<AttAniPool>();
        pool.prefab = BezierPrefab(prefabs, "AttAni");
        experienceUI.absorb = Node(prefabs, "Absorb");
        experienceUI.itemEffect = Node(prefabs, "ItemEffect");
        experienceUI.JyPrefab = BezierPrefab(prefabs, "JyPrefab");
        Sprite[] resets = Sprites(2);
        // The first reset sprite goes to haveTuImResBtn, the second to noTuImResBtn.
        experienceUI.haveTuImResBtn = resets[0];
        experienceUI.noTuImResBtn = resets[1];
        experienceUI.awardBtnObj = new GameObject[2];
        // Two award orb templates, each with a Button, an AwardExpBezierObj and a Text child.
        for (int i = 0; i < 2; i++)
        {
            GameObject orb = Node(prefabs, "AwardBtn" + i);
            orb.AddComponent<Button>();
            orb.AddComponent<AwardExpBezierObj>();
            Node(orb.transform, "Text").AddComponent<Text>();
            experienceUI.awardBtnObj[i] = orb;
        }

        // 伙伴
        GameObject friends = Node(canvas, "FriendsShip", false);
        loginUI.friendShip = friends;
        Node(friends.transform, "GiveGiftTips/Image");
        Node(friends.transform, "EndPos/Text").AddComponent<Text>();
        Node(friends.transform, "GiftTarget");
        GameObject itemEffect = Node(prefabs, "GiftEffect");
        // Price and favour pairs: Item0 costs 10 energy for 5 favour, Item1 50 for 30;
        // EatItemAddExp needs more energy than the price, so Item0 needs at least 11.
        int[][] gifts = { new[] { 10, 5 }, new[] { 50, 30 } };
        for (int i = 0; i < gifts.Length; i++)
        {
            GameObject item = Node(friends.transform, "Main/GiftPanel/GiftList/ScrollView/Viewport/Content/Item" + i);
            item.AddComponent<DragTool>().itemEffect = itemEffect;
            ItemCtrl itemCtrl = item.AddComponent<ItemCtrl>();
            itemCtrl.Price = gifts[i][0];
            itemCtrl.Exp = gifts[i][1];
            Node(item.transform, "GiftIm/Image").AddComponent<Image>().sprite = Sprites(1)[0];
            // The label shows the price, as "10灵元" for Item0.
            Node(item.transform, "GiftText").AddComponent<Text>().text = string.Format("{0}灵元", gifts[i][0]);
        }
        friends.AddComponent<FriendsShipUIExcept>();

        // Arguments from index 1 on are flags; index 0 was the scene name.
        for (int i = 1; i < args.Length; i++)
        {
            SetFlag(args[i]);
        }
        EngineLoop.EndSceneLoad();
    }

    /// <summary>
    /// Shared by the AttAni and JyPrefab templates: an ExperienceBezierObj with a Trail child.
    /// </summary>
    private static GameObject BezierPrefab(Transform prefabs, string name)
    {
        GameObject prefab = Node(prefabs, name);
        prefab.AddComponent<ExperienceBezierObj>();
        Node(prefab.transform, "Trail").AddComponent<TrailRenderer>();
        return prefab;
    }

    /// <summary>
    /// The run's page with its cards, end view, revival dialog and analysis panels.
    /// </summary>
    private static GameObject BuildPlayingUI(Transform prefabs)
    {
        GameObject page = Node(prefabs, "PlayingUI");
        foreach (string name in new[] { "str", "wit", "mag", "fam", "phy", "lick", "agi", "charm" })
        {
            Node(page.transform, "Title/" + name + "/Num").AddComponent<Text>();
        }
        Node(page.transform, "Content/ScrollView").AddComponent<ScrollRect>();
        Node(page.transform, "Content/ScrollView/Viewport/Content");
        // EndView starts hidden, with its two buttons under it.
        Node(page.transform, "Content/EndView", false);
        Node(page.transform, "Content/EndView/Btn_1").AddComponent<Button>();
        Node(page.transform, "Content/EndView/Btn_2").AddComponent<Button>();

        // Both card templates share EventCard's layout; the choice card adds yes and no buttons
        // and a hidden Clicked_Text.
        GameObject plain = EventCard(prefabs, "MsgClass");
        GameObject choice = EventCard(prefabs, "MsgClass_Btn");
        Node(choice.transform, "Ctrl/Yes_Btn").AddComponent<Button>();
        Node(choice.transform, "Ctrl/No_Btn").AddComponent<Button>();
        Node(choice.transform, "Ctrl/Yes_Btn/Text").AddComponent<Text>();
        Node(choice.transform, "Ctrl/No_Btn/Text").AddComponent<Text>();
        Node(choice.transform, "Clicked_Text", false);

        GameObject revival = Node(prefabs, "Revival");
        Revival revivalUI = revival.AddComponent<Revival>();
        // Two background sprites and four button sprites for the revival dialog.
        revivalUI.bgList = Sprites(2);
        revivalUI.BtnList = Sprites(4);
        Node(revival.transform, "Bg/Text").AddComponent<Text>();
        Node(revival.transform, "Bg/Button_1").AddComponent<Button>();
        Node(revival.transform, "Bg/Button_2").AddComponent<Button>();

        PlayingUI playingUI = page.AddComponent<PlayingUI>();
        playingUI._msgClass = plain;
        playingUI._msgClass_btn = choice;
        playingUI._overGame = OverGame(prefabs, "OverGame");
        playingUI._overGame_F = OverGame(prefabs, "OverGame_F");
        // Three end backgrounds and three return sprites, named OverBg0 to OverBg2 and OverReturn0
        // to OverReturn2.
        playingUI._overBg = Sprites(3, "OverBg");
        playingUI._overReturn = Sprites(3, "OverReturn");
        playingUI.revivalObj = revival;
        return page;
    }

    private static GameObject EventCard(Transform prefabs, string name)
    {
        GameObject card = Node(prefabs, name);
        MsgClassBtnCtrl ctrl = card.AddComponent<MsgClassBtnCtrl>();
        Node(card.transform, "Text/Title").AddComponent<Text>();
        Node(card.transform, "Text/Content").AddComponent<Text>();
        // _has starts hidden and holds the author, like and dislike texts.
        ctrl._has = Node(card.transform, "Has", false);
        ctrl._authorText = Node(card.transform, "Has/Author").AddComponent<Text>();
        ctrl._likeNum = Node(card.transform, "Has/Like").AddComponent<Text>();
        ctrl._disLikeNum = Node(card.transform, "Has/DisLike").AddComponent<Text>();
        return card;
    }

    private static GameObject OverGame(Transform prefabs, string name)
    {
        // Built twice, for OverGame and OverGame_F, each with OverText and ReturnBtn under OverBg.
        GameObject panel = Node(prefabs, name);
        panel.AddComponent<OverGameSc>();
        Node(panel.transform, "OverBg/OverText").AddComponent<Text>();
        Node(panel.transform, "OverBg/ReturnBtn").AddComponent<Button>();
        return panel;
    }

    #endregion
}
