/*
 * Runs the project's scripts inside the stub engine: each test builds RectTransform trees or boot
 * objects, advances PlayerLoop.Frame in quarter-second steps and checks the layout, tween, scene
 * or network state that results. PlayTest destroys every GameObject it made on Dispose, because
 * GameObject.All is static and leftovers would run in the next test's frames. Tests run one at a
 * time since Time, Screen, scene events, the console and loopback ports 7777 and 47777 are shared
 * process-wide.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using Assets.Plugins.Syvavik.Utils;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEditor;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class PlayTest : IDisposable
{
    protected readonly List<GameObject> made = new List<GameObject>();

    /// <summary>
    /// With the default centre anchors a new rect's size is just sizeDelta, so Make("Canvas", null,
    /// 800, 600) spans (-400, -300) to (400, 300).
    /// </summary>
    protected RectTransform Make(string name, Transform parent = null, float width = 0, float height = 0)
    {
        var go = new GameObject(name, typeof(RectTransform));
        made.Add(go);
        go.transform.SetParent(parent, false);
        var rect = (RectTransform)go.transform;
        rect.sizeDelta = new Vector2(width, height);
        return rect;
    }

    /// <summary>
    /// until is checked before each frame, so at most count frames of 0.25 s run; with a condition
    /// each frame also sleeps 20 ms so sockets get real time to deliver.
    /// </summary>
    protected static void Frames(int count, Func<bool> until = null)
    {
        for (var i = 0; i < count && until?.Invoke() != true; i++)
        {
            PlayerLoop.Frame(.25f);
            if (until != null)
                System.Threading.Thread.Sleep(20);
        }
    }

    public virtual void Dispose() => made.ForEach(Object.Destroy);
}

public class UiTests : PlayTest
{
    [Fact]
    public void TweensMoveToZeroScaleAndFinishOnce()
    {
        var canvas = Make("Canvas", null, 800, 600);
        var plain = Make("Plain", canvas);
        plain.anchoredPosition = new Vector2(100, 50);
        var shrink = Make("Shrink", canvas);
        var expand = Make("Expand", canvas);
        var start = Make("Start", canvas);
        start.anchoredPosition = new Vector2(40, 80);
        var fromStart = Make("FromStart", canvas);
        var finished = 0;
        ObjectTween.CreateTween(plain.gameObject, 1).Finished += () => finished++;
        ObjectTween.CreateTween(shrink.gameObject, 1).shrink = true;
        ObjectTween.CreateTween(expand.gameObject, 1).expand = true;
        ObjectTween.CreateTween(fromStart.gameObject, start.gameObject, 1);

        // Two 0.25 s frames are half of a 1 s tween: Plain goes from (100, 50) to (50, 25), and
        // FromStart, begun at Start's (40, 80), reaches (20, 40).
        Frames(2);
        Assert.Equal((new Vector2(50, 25), new Vector2(20, 40)), (plain.anchoredPosition, fromStart.anchoredPosition));

        // Now 0.5 s past the end, values must rest on their targets and Finished must have fired
        // once.
        Frames(4);
        Assert.Equal((Vector2.zero, Vector3.zero, new Vector3(1, 1, 1), 1), (plain.anchoredPosition, shrink.localScale, expand.localScale, finished));
    }

    [Fact]
    public void TweenWithTempObjectLeavesAPlaceholderUntilFinished()
    {
        var canvas = Make("Canvas", null, 800, 600);
        var hand = Make("Hand", canvas);
        hand.anchoredPosition = new Vector2(100, 0);
        var card = Make("Card", hand);
        card.anchoredPosition = new Vector2(20, 30);
        var table = Make("Table", canvas);
        table.anchoredPosition = new Vector2(-200, -100);

        ObjectTween.CreateTweenWithTempObject(card.gameObject, table.gameObject, 1);
        var placeholder = Object.FindObjectsOfType<RectTransform>().Single(t => t.gameObject.name == "TempObject");
        Assert.Same(hand, placeholder.parent);
        // Card sits at Hand's (100, 0) plus its own (20, 30), so both the placeholder and the
        // reparented card must be at (120, 30).
        Assert.Equal(new Vector3(120, 30, 0), placeholder.position);
        Assert.Same(table, card.parent);
        Assert.Equal(new Vector3(120, 30, 0), card.position);

        // 1.5 s outlasts the 1 s tween: the card ends on Table's (-200, -100) and the placeholder
        // is gone.
        Frames(6);
        Assert.Equal(new Vector3(-200, -100, 0), card.position);
        Assert.DoesNotContain(Object.FindObjectsOfType<RectTransform>(), t => t.gameObject.name == "TempObject");
    }

    [Fact]
    public void PercentSizersSetPaddingSpacingAndCells()
    {
        var canvas = Make("Canvas", null, 800, 600);
        var row = Make("Row", canvas, 400, 200).gameObject.AddComponent<HorizontalLayoutPercentSizer>();
        (row.LeftPadding, row.RightPadding, row.TopPadding, row.BottomPadding, row.Spacing) = (.05f, .25f, .1f, .2f, .1f);
        var gridObject = Make("Grid", canvas, 400, 300).gameObject;
        var grid = gridObject.AddComponent<GridLayoutGroup>();
        var fitter = gridObject.AddComponent<PercantageGridLayoutFitter>();
        (fitter.Left, fitter.Right, fitter.Top, fitter.Bottom, fitter.CellWidth) = (.1f, .2f, .1f, .2f, .25f);
        fitter.Spacing = new Vector2(.05f, .1f);

        // Fractions apply to each object's own rect, widths for left, right and horizontal
        // spacing, heights for top and bottom: Row's 400 by 200 gives 20, 100, 20, 40 and spacing
        // 40, and Grid's 400 by 300 gives padding 40, 80, 30, 60, a 100 cell width and spacing 20
        // by 30.
        Frames(1);
        var rowGroup = row.GetComponent<HorizontalLayoutGroup>();
        var rowPadding = rowGroup.padding;
        Assert.Equal((20, 100, 20, 40, 40f), (rowPadding.left, rowPadding.right, rowPadding.top, rowPadding.bottom, rowGroup.spacing));
        Assert.Equal((40, 80, 30, 60), (grid.padding.left, grid.padding.right, grid.padding.top, grid.padding.bottom));
        Assert.Equal(new Vector2(100, 150), grid.cellSize);
        Assert.Equal(new Vector2(20, 30), grid.spacing);
    }

    [Fact]
    public void BestFitTakesTheAspectRatioInPlace()
    {
        var canvas = Make("Canvas", null, 800, 600);
        var card = Make("Card", canvas);
        (card.anchorMin, card.anchorMax, card.anchoredPosition) = (Vector2.zero, new Vector2(1, 1), new Vector2(10, 20));
        card.gameObject.AddComponent<BestFitUISizing>();

        // Width to height stays 2:3: in 800 by 600 the height limits the card to 400 by 600, in
        // 300 by 600 the width limits it to 300 by 450, and its centre stays at (10, 20).
        Frames(2);
        Assert.Equal(new Vector2(400, 600), card.rect.size);
        Assert.Equal(new Vector3(10, 20, 0), card.position);
        canvas.sizeDelta = new Vector2(300, 600);
        Frames(1);
        Assert.Equal(new Vector2(300, 450), card.rect.size);
    }

    [Fact]
    public void ScreenContainerHasACollidersAlongEachEdge()
    {
        var screen = Make("Screen", null, 400, 300);
        screen.gameObject.AddComponent<ScreenContainerPhysics>();

        // Edges lie half a side from the centre, 150 up and down and 200 left and right, one unit
        // thick; the expected order is creation order, which FindObjectsOfType keeps.
        Frames(1);
        var edges = Object.FindObjectsOfType<BoxCollider2D>().Select(c => (c.offset, c.size));
        var (across, up) = (new Vector2(400, 1), new Vector2(1, 300));
        Assert.Equal(new[] { (new Vector2(0, 150), across), (new Vector2(-200, 0), up), (new Vector2(0, -150), across), (new Vector2(200, 0), up) }, edges);
    }

    [Fact]
    public void DebugHelperMirrorsTheRectEveryFrame()
    {
        var parent = Make("Parent", null, 800, 600);
        parent.anchoredPosition = new Vector2(100, 0);
        var child = Make("Child", parent);
        var helper = child.gameObject.AddComponent<RectTransformDebugHelper>();

        Frames(1);
        // Changed after the helper's first frame, so it only shows if copying happens each frame;
        // position adds Parent's (100, 0).
        child.anchoredPosition = new Vector2(10, 20);
        Frames(1);
        Assert.Equal((new Vector2(10, 20), new Vector2(110, 20), new Vector2(10, 20)), (helper.anchoredPosition, helper.position, helper.localPosition));
    }

    [Fact]
    public void ConverterMapsViewportWorldAndCanvasPercent()
    {
        Screen.SetResolution(800, 400, false);
        var cameraObject = new GameObject("Camera");
        made.Add(cameraObject);
        var camera = cameraObject.AddComponent<Camera>();
        // At 800 by 400 with orthographicSize 5 the view spans 20 by 10 units, so viewport x 1
        // lies 10 right of the camera, at x 20, and the point comes out at z -9, 1 unit in front.
        camera.transform.position = new Vector3(10, 0, -10);

        Assert.Equal(new Vector3(20, 0, -9), Converter.ToWorldPosition(new Vector2(1, .5f)));
        Assert.Equal(new Vector3(1, .5f, 1), Converter.ToViewportPosition(new Vector3(20, 0, -9)));
        // 10 by 5 world units is half the 20 by 10 view each way.
        Assert.Equal(new Vector2(.5f, .5f), Converter.ToViewportSize(new Vector3(10, 0, 0), new Vector3(10, 5, 0)));
        var point = Make("Point");
        point.position = new Vector3(400, 100, 0);
        // Percents here are of the 800 by 400 screen: 400 / 800 = .5 and 100 / 400 = .25.
        Assert.Equal(new Vector2(.5f, .25f), Converter.ToCanvasPercentSpace(point));
        Assert.Equal(new Vector2(400, 100), Converter.FromCanvasPercentSpace(new Vector2(.5f, .25f)));
    }

    [Fact]
    public void GeneralUtilsPlaceRectsAndShiftValues()
    {
        var canvas = Make("Canvas", null, 800, 600);
        var rect = Make("Rect", canvas);
        GeneralUtils.CenterRect(rect, new Vector3(5, 6, 7));
        Assert.Equal((new Vector2(.5f, 0), new Vector2(.5f, 0), new Vector2(.5f, 1), new Vector2(5, 6)), (rect.anchorMin, rect.anchorMax, rect.pivot, rect.anchoredPosition));
        // The bottom-centre anchor (.5, 0) left by CenterRect has its point at (0, -300) in the
        // 800 by 600 canvas, so world (10, 20) needs (10, 20) - (0, -300) = (10, 320).
        GeneralUtils.CenterRectWorld(rect, new Vector3(10, 20, 0));
        Assert.Equal(new Vector2(10, 320), rect.anchoredPosition);

        Assert.Equal(new Color(1, .5f, .25f, .3f), new Color(1, .5f, .25f, 1).ShiftAlpha(.3f));
        Assert.Equal(new Vector3(1, 2, 0), new Vector3(1, 2, 3).ZeroZ());

        var moved = Make("Moved");
        moved.rotation = new Quaternion(0, 0, 1, 0);
        moved.AbsorbTransform(rect);
        Assert.Equal((canvas, rect.position, rect.rotation), ((Transform)moved.parent, moved.position, moved.rotation));
    }

    [Fact]
    public void EventedListLogsAddsAndRemovals()
    {
        var list = new EventedList<string>();
        list.Add("a");
        list.Add("b");
        list.Add("c");
        list.RemoveAt(0);
        list.Remove("c");

        Assert.Equal(new[] { "b" }, list);
        // After "a" goes, "c" has shifted from index 2 to 1.
        Assert.Equal(new[] { "ADD 0", "ADD 1", "ADD 2", "REMOVE 0", "REMOVE 1" }, list.Events.Select(e => e.op + " " + e.index));
    }
}

public class LobbyTests : PlayTest
{
    readonly List<string> loaded = new List<string>();
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;
    /// <summary>
    /// A TCP listener that never accepts, standing in for a cinema: Pending shows whether a client
    /// connected.
    /// </summary>
    readonly TcpListener cinema = new TcpListener(IPAddress.Loopback, 7777);
    Lobby lobby;

    void Boot(NetworkStartMode mode)
    {
        Console.SetOut(log);
        SceneManager.sceneLoaded += OnSceneLoaded;
        Make("Boot").gameObject.AddComponent<ApplicationStartNetwork>().mode = mode;
        // Frame lists behaviours before running them, so objects made during the first frame start
        // only in the second.
        Frames(2);
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        loaded.Add(scene.name);
        if (scene.name == "LobbyScene")
            lobby = Lobby.Build();
    }

    public override void Dispose()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        Console.SetOut(console);
        cinema.Stop();
        // Destroying the manager object closes its sockets through the stub's hooks, freeing 7777
        // and 47777 for the next test.
        lobby?.Destroy();
        base.Dispose();
    }

    [Fact]
    public void ClientJoinsTheCinemaItHearsThroughTheJoinButton()
    {
        cinema.Start();
        Boot(NetworkStartMode.Client);
        Assert.Equal(lobby.JoinButton.NoGoText, lobby.JoinText.text);
        lobby.Join.Click();
        Frames(1);
        // Before any cinema is heard the click must connect nowhere.
        Assert.False(cinema.Pending());

        using (var udp = new UdpClient())
            udp.Send(Encoding.UTF8.GetBytes("HELLO"), 5, "127.0.0.1", 47777);
        Frames(50, () => lobby.Join.interactable);
        Assert.Equal(lobby.JoinButton.GoText, lobby.JoinText.text);

        lobby.Join.Click();
        Frames(50, () => log.ToString().Contains("I'm A client and I connected!"));
        // The connection waits unaccepted in the listener's queue, which Pending reports.
        Assert.True(cinema.Pending());
        Assert.DoesNotContain("ClientScene", loaded);
        // The client scene comes after the connection, within four frames, 1 s of game time.
        Frames(4);
        Assert.Equal("ClientScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ConnectManualJoinsTheTypedAddress()
    {
        cinema.Start();
        Boot(NetworkStartMode.Client);
        lobby.Address.text = "127.0.0.1";
        lobby.Connect.Click();
        Frames(50, () => log.ToString().Contains("I'm A client and I connected!"));
        Assert.True(cinema.Pending());
    }

    [Fact]
    public void CinemaHidesButtonsStartsTheServerAndAnnouncesIt()
    {
        // Bound before boot to catch the first announcement sent to loopback port 47777; the 5 s
        // timeout makes Receive throw instead of hanging.
        using var listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, 47777));
        listener.Client.ReceiveTimeout = 5000;
        Boot(NetworkStartMode.Cinema);
        Assert.False(lobby.Join.gameObject.activeInHierarchy || lobby.Connect.gameObject.activeInHierarchy);
        Assert.False(lobby.Manager.GetComponent<NetworkManagerHUD>().showGUI || lobby.Manager.GetComponent<NetworkDiscovery>().showGUI);
        Assert.Equal(new[] { "LobbyScene", "CinemaScene" }, loaded);
        Assert.Contains("Server Created", log.ToString());

        var from = new IPEndPoint(IPAddress.Any, 0);
        Assert.Equal("HELLO", Encoding.UTF8.GetString(listener.Receive(ref from)));
        // The cinema field is not started here, so this reaches the server the app started.
        using var client = new TcpClient("127.0.0.1", 7777);
        Frames(50, () => log.ToString().Contains("I'm a server and a client just connected!"));
        Assert.Contains("I'm a server and a client just connected!", log.ToString());
    }
}

public class EditorTests : PlayTest
{
    /// <summary>
    /// Calls a non-public parameterless method by name, used to run the methods the Odin attributes
    /// name.
    /// </summary>
    static object Inspect(SceneLoader loader, string member) =>
        typeof(SceneLoader).GetMethod(member, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(loader, null);

    [Fact]
    public void SceneLoaderLoadsTheChosenSceneOnlyAndOpensItsAsset()
    {
        var loads = 0;
        void Count(Scene scene, LoadSceneMode mode) => loads++;
        SceneManager.sceneLoaded += Count;
        var none = Make("None").gameObject.AddComponent<SceneLoader>();
        Inspect(none, "updateStrings");
        var loader = Make("Loader").gameObject.AddComponent<SceneLoader>();
        loader.onStart = AssetDatabase.LoadAssetAtPath<SceneAsset>("Assets/Scenes/Cinema.unity");
        Inspect(loader, typeof(SceneLoader).GetField("onStart").GetCustomAttribute<OnValueChangedAttribute>().Action);

        Frames(1);
        SceneManager.sceneLoaded -= Count;
        // The loader without a scene loads nothing, so one load means only the chosen scene
        // loaded.
        Assert.Equal((1, "Cinema"), (loads, SceneManager.GetActiveScene().name));
        loader.LoadScene("Menu");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);

        var editTarget = typeof(SceneLoader).GetMethod("EditTargetScene", BindingFlags.Instance | BindingFlags.NonPublic);
        var hideIf = editTarget.GetCustomAttribute<HideIfAttribute>().Condition;
        Assert.Equal((true, false), ((bool)Inspect(none, hideIf), (bool)Inspect(loader, hideIf)));
        editTarget.Invoke(loader, null);
        // Opening in the editor keeps the asset path; runtime loads give scenes an empty path.
        Assert.Equal(new Scene("Cinema", "Assets/Scenes/Cinema.unity"), SceneManager.GetActiveScene());
    }

    [Fact]
    public void OdinFormattersWriteAndReadIntVectors()
    {
        // FormatterFor searches only loaded assemblies, so the game assembly with its
        // RegisterFormatter attributes is loaded first.
        Assembly.Load("Assembly-CSharp");
        var flat = new Vector2Int(3, -4);
        var deep = new Vector3Int(5, 6, -7);

        Assert.Equal(flat, SerializationUtility.DeserializeValue<Vector2Int>(SerializationUtility.SerializeValue(flat)));
        Assert.Equal(deep, SerializationUtility.DeserializeValue<Vector3Int>(SerializationUtility.SerializeValue(deep)));
    }
}
