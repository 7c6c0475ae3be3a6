// The start: does the engine host's part. It builds each scene's objects with the project's own
// scripts, then reads commands from standard input, one a line, and runs frames of 1/60 s.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// One frame of simulated time. wait turns seconds into a count of these, and key, touch, click
    /// and drag each run exactly one.
    /// </summary>
    const float dt = 1 / 60f;

    /// <summary>
    /// The scene number comes from the first argument and is 0 when there is none. Commands then
    /// run one per input line until Player.quit is set or input ends, when ReadLine gives null.
    /// </summary>
    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? int.Parse(args[0]) : 0);
        string line;
        while (!Player.quit && (line = Console.ReadLine()) != null)
        {
            // A failing command prints only its message to standard error, and the loop goes on.
            // InnerException is preferred because exceptions from a method run by reflection in
            // Call arrive wrapped in TargetInvocationException.
            try { Do(line.Trim()); }
            catch (Exception e) { Console.Error.WriteLine((e.InnerException ?? e).Message); }
        }
    }

    public static void Start(int scene)
    {
        // Build is handed over before Player.Start is called, so the scene-building method is
        // already set when the first scene starts.
        Player.build = Build;
        Player.Start(scene);
    }

    public static void Do(string line)
    {
        // Words are split on single spaces, so two spaces in a row give an empty word. The second
        // word is looked up as an object name for every command. g is null when that word is
        // missing or no object has the name, and commands that use g then throw, which Main
        // reports.
        string[] w = line.Split(' ');
        GameObject g = w.Length > 1 ? GameObject.Find(w[1]) : null;
        // Cases ending in break fall through to the single Player.Frame below, so scripts get one
        // frame with the input just set. Cases ending in return advance no frame, except wait,
        // which runs its own frames.
        switch (w[0])
        {
            case "wait":
                // Seconds are rounded to frames: wait 0.5 gives 30 frames and wait 0.01 gives 1.
                // The number needs a dot as its decimal sign.
                for (int i = (int)Math.Round(float.Parse(w[1], CultureInfo.InvariantCulture) * 60); i > 0 && !Player.quit; i--) Player.Frame(dt);
                return;
            case "key":
                Input.anyKeyDown = true;
                break;
            case "touch":
                // The phase name is matched ignoring case, so touch began works, and an unknown
                // name throws. The touch is placed at the screen centre.
                Input.touches = new[] { new Touch { phase = Enum.Parse<TouchPhase>(w[1], true), position = new Vector2(Screen.width / 2, Screen.height / 2) } };
                break;
            case "click":
                // The press lands on the screen point where the main camera sees the object's
                // world position.
                Input.mousePosition = Camera.main.WorldToScreenPoint(g.transform.position);
                Input.mouseDown = true;
                break;
            case "drag":
                // Emulates a whole scroll in one step. It begins a drag, moves the ScrollRect
                // content up by the third word (a negative value moves it down), then drags and
                // ends the drag with the same event. A missing handler component gives null and
                // throws.
                var e = new PointerEventData { position = Camera.main.WorldToScreenPoint(g.transform.position) };
                g.GetComponent<IBeginDragHandler>().OnBeginDrag(e);
                RectTransform content = g.GetComponent<ScrollRect>().content;
                content.anchoredPosition = new Vector2(content.anchoredPosition.x, content.anchoredPosition.y + float.Parse(w[2], CultureInfo.InvariantCulture));
                g.GetComponent<IDragHandler>().OnDrag(e);
                g.GetComponent<IEndDragHandler>().OnEndDrag(e);
                break;
            case "call":
                // Everything after the method name is joined again with single spaces, so call obj
                // m a b passes the string "a b".
                Call(g, w[2], string.Join(" ", w.Skip(3)));
                return;
            case "enable":
                // Turns on the first Behaviour whose class name matches the third word exactly,
                // and First throws when none matches. No frame runs here.
                g.GetComponents<Behaviour>().First(b => b.GetType().Name == w[2]).enabled = true;
                return;
            case "type":
                g.GetComponent<InputField>().text = string.Join(" ", w.Skip(2));
                return;
            case "show":
                Console.WriteLine("scene " + Player.scene);
                // Only active objects are listed, in Player.objects order. Each Text is printed as
                // name: text, and each enabled, playing AudioSource is printed with its clip name,
                // which is blank when there is no clip.
                foreach (GameObject o in Player.objects.Where(o => o.activeInHierarchy))
                {
                    foreach (Text t in o.GetComponents<Text>()) Console.WriteLine(o.name + ": " + t.text);
                    foreach (AudioSource a in o.GetComponents<AudioSource>()) if (a.enabled && a.isPlaying) Console.WriteLine("playing " + o.name + " " + a.clip?.name);
                }
                return;
            default:
                // Main catches this and prints the message.
                throw new ArgumentException("unknown command: " + line);
        }
        Player.Frame(dt);
    }

    // A UI button: the public method of a script on the object, with ARG as the string, int or float it takes.
    static void Call(GameObject g, string method, string arg)
    {
        // Tries every MonoBehaviour on the object, and on each every public method with that name,
        // overloads included. The first candidate that accepts the argument runs, and no other
        // does.
        foreach (MonoBehaviour m in g.GetComponents<MonoBehaviour>())
            foreach (MethodInfo f in m.GetType().GetMethods().Where(f => f.Name == method))
            {
                ParameterInfo[] p = f.GetParameters();
                object[] args = null;
                // A one-parameter method gets the text converted to its parameter type, and a
                // FormatException moves on to the next candidate. With f(int) and f(string), "abc"
                // ends up in f(string). Methods with no parameter get null arguments and ignore
                // arg.
                if (p.Length == 1)
                    try { args = new[] { Convert.ChangeType(arg, p[0].ParameterType, CultureInfo.InvariantCulture) }; }
                    catch (FormatException) { continue; }
                f.Invoke(m, args);
                return;
            }
        // Reached when no component has a public method of that name, or every one-parameter
        // candidate rejected the text.
        throw new ArgumentException("no method " + method);
    }

    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        var g = new GameObject(name);
        // The parent is set before the local position, so x and y are offsets from the parent, or
        // world coordinates when there is none. z is always 0.
        if (parent != null) g.transform.parent = parent.transform;
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    static Text Label(string name, GameObject parent = null, float y = 0)
    {
        // Returns the Text, not its object, at x 0 and the given height.
        return Make(name, parent, 0, y).AddComponent<Text>();
    }

    static GameObject Picture(string name, GameObject parent = null, float alpha = 1, bool active = true)
    {
        GameObject g = Make(name, parent);
        // A white sprite with the given alpha. Templates and effects pass active false so that
        // scripts can show them later.
        g.AddComponent<SpriteRenderer>().color = new Color(1, 1, 1, alpha);
        g.SetActive(active);
        return g;
    }

    static void Sound(GameObject g, string clip, bool on)
    {
        AudioSource a = g.AddComponent<AudioSource>();
        // Uses the Resources asset when it loads as an AudioClip. Otherwise it sets a new
        // AudioClip named after the path, so show still prints that name. A null path leaves the
        // source with no clip.
        if (clip != null) a.clip = Resources.Load(clip) as AudioClip ?? new AudioClip { name = clip };
        a.enabled = on;
    }

    static GameObject Needle(string name, float speed = 0)
    {
        GameObject g = Make(name);
        // speed is in degrees per second, since rotate.Update multiplies it by Time.deltaTime. 0
        // leaves the needle still.
        g.AddComponent<rotate>().speed = speed;
        return g;
    }

    static void Light()
    {
        breathlight b = Picture("light").AddComponent<breathlight>();
        b.maxalpha = 1;
        // The glow's alpha is given the range 0.2 to 1.
        b.minalpha = 0.2f;
    }

    // The black mask that fades in and loads a scene once switchscene is enabled.
    static void Mask(int scene)
    {
        // The mask starts transparent and disabled. It only acts once switchscene is enabled,
        // which the host can also do with the command enable mask switchscene.
        switchscene s = Picture("mask", null, 0).AddComponent<switchscene>();
        s.scene = scene;
        s.enabled = false;
    }

    static void Build(int scene)
    {
        // Every scene first gets an object named camera, which Title then finds by that name. A
        // number outside 0 to 5 builds only the camera.
        Make("camera").AddComponent<Camera>();
        switch (scene)
        {
            case 0: Title(); break;
            case 1: SongList(); break;
            case 2: Play(); break;
            case 3: Settings(); break;
            case 4: Editor(); break;
            case 5: Dialog(); break;
        }
    }

    static void Title()
    {
        GameObject.Find("camera").AddComponent<cameracontrol>();
        Make("init").AddComponent<init>();
        Mask(1);
        shine s = Make("title").AddComponent<shine>();
        s.text = Label("prompt").gameObject;
        s.text.GetComponent<Text>().text = "PRESS ANY KEY";
        // Find depends on Mask(1) above having already made the object named mask.
        s.mask = GameObject.Find("mask");
        Picture("fade").AddComponent<startscene>();
        Light();
        copy c = Make("ripples").AddComponent<copy>();
        // The ripple template is inactive, and ripples itself is given as the parent for the
        // copies.
        c.obj = Picture("ripple", null, 1, false);
        c.par = c.gameObject;
    }

    static void SongList()
    {
        // info first: autostart stops the preview before slide starts it.
        GameObject board = Make("info"), view = Make("scrollview"), content = Make("content", view), data = Make("data");
        // The columns are shown name, artist and resource key. songpath becomes songs/key and
        // notepath is the bare key. Rows sit 100 apart going down, which matches slide.height
        // below.
        string[,] songs = { { "Dawn", "Kai", "dawn" }, { "Dusk", "Mio", "dusk" } };
        for (int i = 0; i < songs.GetLength(0); i++)
        {
            GameObject s = Make(songs[i, 0], content, 0, -100 * i);
            info n = s.AddComponent<info>();
            n.songname = songs[i, 0];
            n.artistname = songs[i, 1];
            n.songpath = "songs/" + songs[i, 2];
            n.notepath = songs[i, 2];
            s.AddComponent<Image>().sprite = new Sprite { name = songs[i, 2] };
            Sound(s, n.songpath, false);
        }
        // content is a child of view, so the ScrollRect moves the song rows.
        view.AddComponent<ScrollRect>().content = (RectTransform)content.transform;
        // The view's own source starts enabled with no clip, and autostart receives this object as
        // aud.
        Sound(view, null, true);
        slide sl = view.AddComponent<slide>();
        // slide gets a separate tick object whose tick sound starts disabled.
        sl.soundsource = Make("tick");
        Sound(sl.soundsource, "tick", false);
        sl.content = content;
        sl.height = 100;
        GameObject background = Make("background");
        background.AddComponent<Image>();
        background.AddComponent<switchbackground>().scrollview = view;
        switchinfo si = board.AddComponent<switchinfo>();
        si.scrollview = view;
        si.data = data;
        si.songname = Label("songname", board, 40).gameObject;
        si.composer = Label("composer", board, 20).gameObject;
        si.rank = Label("rank", board).gameObject;
        si.score = Label("score", board, -20).gameObject;
        data.AddComponent<songinfo>();
        autostart au = board.AddComponent<autostart>();
        au.aud = view;
        au.lighteffect = Picture("autolight", board, 0);
        // 0.5625 is 9/16.
        Make("panel").AddComponent<preferscale>().prefersize = 0.5625f;
        Light();
        // This mask leads to scene 2, the play scene.
        Mask(2);
    }

    static void Play()
    {
        GameObject geer = Make("geer"), arrange = Make("arrange"), board = Make("board");
        // read takes the AudioSource on its own object, so the song source must be on geer.
        Sound(geer, null, true);
        read rd = geer.AddComponent<read>();
        // Both needles need a rotate, since read sets their angle and speed through it.
        rd.niddle = Needle("niddle");
        rd.niddle2 = Needle("niddle2");
        rd.arrange = arrange;
        cast cs = Make("cast").AddComponent<cast>();
        cs.niddle = rd.niddle;
        Picture("指针", cs.gameObject, 0);
        note_arrange na = arrange.AddComponent<note_arrange>();
        na.geer = geer;
        na.tscore = Label("score");
        na.tcombo = Label("combo");
        na.debugtext = Label("judgement").gameObject;
        na.delay = Make("delay");
        na.delay.AddComponent<Slider>();
        na.lighteffect = Picture("trail", null, 0);
        clockeffect ce = Make("clock").AddComponent<clockeffect>();
        ce.circle = Picture("circle", ce.gameObject, 1, false);
        na.clockeffectsystem = ce.gameObject;
        // The left side is evaluated first, so ring already exists when GameObject.Find("ring")
        // runs, and head becomes its child.
        Make("ring").AddComponent<creator>().note_head = Make("head", GameObject.Find("ring"));
        rd.background = Make("background");
        rd.background.AddComponent<Image>();
        // read copies these templates for each chart note, using note1 for trace 0 and note2
        // otherwise.
        rd.note1 = Note("note1", arrange);
        rd.note2 = Note("note2", arrange);
        Make("pause").AddComponent<pause>().song = geer;
        GameObject start = Make("startsound");
        Sound(start, "start", false);
        start.AddComponent<makesound>().lasttime = 1;
        // rank stays disabled. Its Start runs when it is first enabled, then shows board and fills
        // the labels below; until then, board is hidden at the end of this method.
        rank rk = arrange.AddComponent<rank>();
        rk.enabled = false;
        rk.board = board;
        // The result labels sit one unit apart, from grade at y 4 down to fullcombo at y -3.
        rk.trank = Label("grade", board, 4);
        rk.tscore = Label("finalscore", board, 3);
        rk.tcombo = Label("maxcombo", board, 2);
        rk.tperfect = Label("perfect", board, 1);
        rk.tgood = Label("good", board, 0);
        rk.tbad = Label("bad", board, -1);
        rk.tmiss = Label("miss", board, -2);
        rk.tfull = Label("fullcombo", board, -3);
        arrange.AddComponent<switchinfo>().enabled = false;
        quit q = board.AddComponent<quit>();
        q.start = Make("start", board, -3, -4);
        q.restart = Make("restart", board, 0, -4);
        q.setting = Make("setting", board, 3, -4);
        // While disabled it does nothing; once enabled, its Start loads scene 3, the settings
        // scene.
        setting st = q.setting.AddComponent<setting>();
        st.enabled = false;
        st.scene = 3;
        board.SetActive(false);
    }

    // A note template of the play scene: off, copied by read for each note of its trace.
    static GameObject Note(string name, GameObject arrange)
    {
        GameObject n = Make(name);
        // The template is turned 90 degrees, and read adds each note's own angle on top of this
        // when copying.
        n.transform.Rotate(0, 0, 90);
        n.AddComponent<note_info>();
        n.AddComponent<putnote>().arrange = arrange;
        Picture("note_tap", n);
        n.AddComponent<noteshow>().lasttime = 0.5f;
        destroy d = n.AddComponent<destroy>();
        // tap_effect reads destroy.effect when it starts. So both components sit on the note, and
        // effect is set before either is enabled.
        d.enabled = false;
        d.outlook = Picture("outlook", n);
        d.effect = Picture("effect", n, 1, false);
        n.AddComponent<tap_effect>().enabled = false;
        Sound(n, "tap", false);
        // The template stays off, and read sets each copy active.
        n.SetActive(false);
        return n;
    }

    static void Settings()
    {
        GameObject calibrate = Make("calibrate");
        Sound(calibrate, "tick", false);
        put p = calibrate.AddComponent<put>();
        p.deltime = 200;
        // At 180 degrees per second, this needle makes one full turn every 2 s.
        p.niddle = Needle("needle", 180);
        p.note = Picture("sample", null, 1, false);
        p.text = Label("delay").gameObject;
        switchtapsound ts = Make("tapsound").AddComponent<switchtapsound>();
        ts.button1 = Make("on");
        ts.button1.AddComponent<Image>();
        ts.button2 = Make("off");
        ts.button2.AddComponent<Image>();
        // This mask returns to the title scene.
        Mask(0);
    }

    // An InputField with the child Text that shows what is typed.
    static InputField Field(string name)
    {
        InputField f = Make(name).AddComponent<InputField>();
        // The child Text carries the same name as the field and is what shows the typed value.
        f.textComponent = Label(name, f.gameObject);
        return f;
    }

    static void Editor()
    {
        GameObject editor = Make("editor");
        Sound(editor, "songs/dawn", true);
        arranger ar = editor.AddComponent<arranger>();
        // arranger gets the displaying Text for these fields, but the InputField itself for speed
        // and speed2.
        ar.bpm = Field("bpm").textComponent;
        ar.delay = Field("delay").textComponent;
        ar.angle = Field("angle").textComponent;
        ar.type = Field("type").textComponent;
        ar.trace = Field("trace").textComponent;
        ar.savepath = Field("savepath").textComponent;
        ar.songwriter = Field("songwriter").textComponent;
        ar.speed = Field("speed");
        ar.speed2 = Field("speed2");
        ar.frametext = Label("frame");
        ar.niddle = Needle("niddle");
        ar.niddle2 = Needle("niddle2");
        ar.sigline = Needle("sigline");
        ar.note1 = Make("note1");
        ar.note2 = Make("note2");
        foreach (GameObject n in new[] { ar.note1, ar.note2 })
        {
            n.transform.Rotate(0, 0, 90);
            // Each note template gets three hidden pictures, named after the three note kinds.
            foreach (string c in new[] { "notetap", "notedrag", "noteslide" }) Picture(c, n, 1, false);
        }
    }

    static void Dialog()
    {
        Make("dialog").AddComponent<interaction>().text = Label("line").gameObject;
        GameObject button = Make("button");
        // The Animator sits on the same button that clickanimate is on.
        button.AddComponent<clickanimate>().anim = button.AddComponent<Animator>();
        swing s = Needle("pendulum").AddComponent<swing>();
        s.maxangle = 30;
        s.deltatime = 2;
        Make("frame").AddComponent<prefersize>().prefer_size = 0.5625f;
    }
}
