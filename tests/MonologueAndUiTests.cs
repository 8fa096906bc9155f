/*
 * Drives monologue panels, stage previews and a set of UI and utility components through
 * PlayerLoop frames of 0.1 seconds, so 8 frames stand for 0.8 seconds. The monologue tests push
 * panels through ShowMonologue and step them with OnTap and frames. The component tests build bare
 * GameObject trees by hand, often after PlayerLoop.Reset, and read the sizes, positions and scales
 * the components set.
 */
using System;
using System.Linq;
using DB;
using DB.Meta;
using DI;
using UI.SmallComponents;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utils;
using Utils.UI;
using Xunit;

public class MonologueAndUiTests
{
	static T Get<T>() => DependencyInjector.Resolve<T>();
	/// <summary>
	/// Frames here last 0.1 seconds, five times longer than the 0.02 seconds used by GameBoot.
	/// </summary>
	static void Frames(int count) => PlayerLoop.RunFrames(count, 0.1f);
	static ContextOwner Owner() => Get<ContextOwner>();
	static UITutorMonologuePanelContext Top() => Owner().Get<UITutorMonologuePanelContext>();
	static float Alpha(Component c) => c.GetComponent<CanvasGroup>().alpha;
	static string Texts(params TMPro.TextMeshProUGUI[] texts) => string.Join("|", texts.Select(t => t.text));

	static UITutorMonologuePanelContext Show(int id, Action callback, bool force = false)
	{
		// The Left orientation and the "1:05" and "Dock" message arguments are fixed. The result
		// is whatever panel is on top, which is null when nothing was shown.
		MonologueContextBaseImpl.ShowMonologue<UITutorMonologuePanelContext>(Owner(), id, callback, MonologuePushMethodType.Push, force, MonologueCharacterOrientation.Left, "1:05", "Dock");
		return Top();
	}

	/// <summary>
	/// The cast expects each new GameObject to carry a RectTransform.
	/// </summary>
	static GameObject Child(GameObject parent, string name, float w = 1, float h = 1)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
		return go;
	}

	[Fact]
	public void MonologueAnimatesClosesOnTapAndIsViewed()
	{
		GameBoot.Start();
		int closed = 0;
		var ui = Show(2, () => closed++);
		var panel = ui.monologuePanel;
		Assert.Equal("Rival Racer|Think you can beat my time of 1:05 on Dock?|Tap to continue|Characters/rival", Texts(panel.titleText, panel.messageText, ui.tapHintCaption) + "|" + panel.characterAvatar.sprite.name);
		// Before any frame runs, the panel is fully transparent. The Left orientation mirrors the
		// avatar, giving a scale x of -1.
		Assert.True(Alpha(ui) == 0f && panel.characterAvatar.transform.localScale.x == -1f);
		ui.OnTap();
		Frames(8);
		// After the first tap and 8 frames, the fade is complete, but the tap box is still
		// growing.
		Assert.True(Alpha(ui) == 1f && ui.tapBox.transform.localScale.x < 1f);
		ui.OnTap();
		Frames(10);
		// The second tap does not close the panel: it stays on top while the tap box reaches full
		// size.
		Assert.True(Top() == ui && ui.tapBox.transform.localScale.x > 0.999f);
		ui.OnTap();
		Frames(2);
		Assert.True(Top() == null && closed == 1);
		// A monologue that was already viewed is not shown again, but its callback still runs.
		// With force set it is shown, and the callback waits for the close.
		Assert.True(Show(2, () => closed++) == null && closed == 2);
		Assert.True(Show(2, () => closed++, true) != null && closed == 2);
	}

	[Fact]
	public void DialogItemHidesStackAndPauseEndsFade()
	{
		GameBoot.Start();
		var first = Show(1, null);
		// The answer key becomes the tap hint caption, and the Right orientation leaves the avatar
		// unmirrored.
		var item = new GameStoryDialogItem { characterId = 1, orientation = MonologueCharacterOrientation.Right, messageLocKey = "#monologue_rival_challenge", locMessageParams = new object[] { "0:59", "Pier" }, answerLocKey = "#story_answer_accept" };
		int closed = 0;
		MonologueContextBaseImpl.ShowMonologue<UITutorMonologuePanelContext>(Owner(), item, () => closed++, MonologuePushMethodType.HideAllAndPush);
		var ui = Top();
		var panel = ui.monologuePanel;
		Assert.True(!first.gameObject.activeSelf && panel.characterAvatar.transform.localScale.x == 1f);
		Assert.Equal("Chief Mechanic|Think you can beat my time of 0:59 on Pier?|Bring it on!", Texts(panel.titleText, panel.messageText, ui.tapHintCaption));
		// The game is paused, and the test still expects the animation to finish: part grown after
		// 2 frames, complete after 6 more.
		Get<GameManager>().SetGamePause(true);
		Frames(2);
		Assert.True(ui.tapBox.transform.localScale.x < 1f);
		Frames(6);
		Assert.True(Alpha(ui) == 1f && ui.tapBox.transform.localScale.x == 1f);
		ui.OnTap();
		Frames(2);
		Assert.Equal(1, closed);
	}

	[Fact]
	public void TutorSkipPathClosesAtOnce()
	{
		GameBoot.Start();
		// GameBoot does not reset this static flag. It is cleared again before the asserts, so a
		// failing assert cannot leave it set for later tests.
		Tutors.TutorialHelper.skipAnimations = true;
		int closed = 0;
		var ui = Show(1, () => closed++);
		Assert.True(ui.monologuePanel.messageBox.activeSelf);
		ui.OnTap();
		Tutors.TutorialHelper.skipAnimations = false;
		Assert.True(closed == 1 && Top() == null);
	}

	[Fact]
	public void StagePreviewDrawsTrackEvenUnderTwoPoints()
	{
		GameBoot.Start();
		RaceContextData.lastStage = Get<BaseModel>().GetById<StageMetaGrom>(1);
		var prefab = Resources.Load<UIStageMapPreviewContext>("UI/UIStageMapPreviewContext");
		// The prefab's texts are replaced with bare format strings, so the pushed preview shows
		// the raw values it formats.
		foreach (var text in new[] { prefab.minHeight, prefab.maxHeight, prefab.finishHeight })
			text.text = "{0}";
		prefab.avgHeight.text = "{0} ~{1}";
		prefab.material = Resources.Load<Material>("Minimap");
		var ui = Owner().Push<UIStageMapPreviewContext>();
		// Pushing the preview pauses the game, and removing it ends the pause.
		Assert.True(Get<GameManager>().isPaused);
		Assert.Equal("Tracks/stage_01|847 / 847|-8.0|12.0|1.0|1.6 ~35.4", Texts(ui.stagePath, ui.stageLengthInfo, ui.minHeight, ui.maxHeight, ui.finishHeight, ui.avgHeight));
		GL.recorded.Clear();
		Frames(1);
		// One line primitive and two quad primitives of 36 and 404 vertices are expected. The
		// first quad set is the road, coloured with both bluish and reddish tints.
		Assert.Equal(new[] { Color.white, Color.white, Color.green, Color.green }, GL.recorded.Single(p => p.mode == GL.LINES).colors);
		Assert.Equal(new[] { 36, 404 }, GL.recorded.Where(p => p.mode == GL.QUADS).Select(q => q.vertices.Count));
		var road = GL.recorded.First(p => p.mode == GL.QUADS);
		Assert.True(road.colors.Any(c => c.b > c.r + 0.1f) && road.colors.Any(c => c.r > c.b + 0.1f) && road.viewport.width > 0);
		Owner().UnsafeRemove<UIStageMapPreviewContext>();
		Assert.False(Get<GameManager>().isPaused);
		Frames(1);
		// With a track path that loads nothing, the length reads 0 / 0. The road draws zero
		// vertices, but the second quad set still has its 404.
		RaceContextData.lastStage = new StageMetaGrom { levelResourcePath = "Tracks/none" };
		ui = Owner().Push<UIStageMapPreviewContext>();
		GL.recorded.Clear();
		Frames(1);
		Assert.Equal("0 / 0", ui.stageLengthInfo.text);
		Assert.Equal(new[] { 0, 404 }, GL.recorded.Select(p => p.vertices.Count));
	}

	[Fact]
	public void GizmoRefMeasuresSpawnsAndPreloads()
	{
		// No game is booted here: the test runs on an empty player loop with only the objects it
		// creates.
		PlayerLoop.Reset();
		var prefab = new GameObject("Tree");
		var category = prefab.AddComponent<LevelObjectCategory>();
		prefab.AddComponent<DayNightSwitcher>();
		prefab.AddComponent<Image>().sprite = Resources.Load<Sprite>("Level/tree");
		Child(prefab, "Trunk").AddComponent<Renderer>().bounds = new Bounds(new Vector3(0, 1, 0), new Vector3(1, 2, 1));
		Child(prefab, "Crown").AddComponent<Renderer>().bounds = new Bounds(new Vector3(0, 4, 0), new Vector3(3, 3, 3));
		var level = new GameObject("Level");
		var spot = Child(level, "Spot");
		spot.transform.localPosition = new Vector3(5, 0, 3);
		var gizmo = spot.AddComponent<ttGizmoRef>();
		gizmo.prefab = prefab;
		// The bounds join both renderers. The trunk spans y 0 to 2 and the crown spans y 2.5 to
		// 5.5 and x, z -1.5 to 1.5, so the result is centre y 2.75 and size 3, 5.5, 3.
		Assert.True(gizmo.GetBounds(out var b) && b.center == new Vector3(0, 2.75f, 0) && b.size == new Vector3(3, 5.5f, 3));
		Frames(1);
		// One frame spawns the prefab as the last child of Level, at the spot's local position.
		Assert.True(level.transform.Cast<Transform>().Last().localPosition == new Vector3(5, 0, 3));
		Assert.True(gizmo.category == category && gizmo.dayNightSwitcher != null);
		var log = new System.IO.StringWriter();
		var console = System.Console.Out;
		System.Console.SetOut(log);
		gizmo.PreloadObject();
		System.Console.SetOut(console);
		// The tree sprite is the only texture, so one new texture is reported.
		Assert.Contains(": 1 new textures preloaded", log.ToString());
	}

	[Fact]
	public void ScreenshotIsResizedByHeight()
	{
		GameBoot.Start();
		// The part is 400 by 300. A target height of 150 gives a width of 400 × 150 / 300 = 200.
		var part = (RectTransform)Child(RootCanvas.instance.gameObject, "Part", 400, 300).transform;
		Texture2D shot = null;
		RootCanvas.instance.StartCoroutine(GUIComponentScreenshotUtility.TakeComponentScreenshot(part, null, t => shot = t, 150));
		Frames(3);
		Assert.Equal((200, 150), (shot.width, shot.height));
	}

	[Fact]
	public void LayoutHelpersAndInvertedFitter()
	{
		GameBoot.Start();
		Assert.NotNull(RootCanvas.instance.canvas);
		// After checking the root canvas, the loop is reset, so the objects below are all that
		// take part.
		PlayerLoop.Reset();
		new GameObject("Reference").AddComponent<ReferenceCanvasScaler>();
		Screen.width = 1440;
		Screen.safeArea = new Rect(0, 54, 1440, 972);
		var popup = new GameObject("Popup");
		popup.AddComponent<Canvas>().scaleFactor = 2;
		var hack = (RectTransform)Child(popup, "Hack").transform;
		hack.gameObject.AddComponent<HackAspectRatioScaler>();
		// The popup canvas has a scale factor of 2, and the scaler answers with a local scale of
		// 0.5.
		Assert.True(hack.localScale.x == 0.5f && hack.offsetMin == new Vector2(-152.1952f, 128.6252f));
		var safe = (RectTransform)Child(popup, "Safe").transform;
		safe.gameObject.AddComponent<SafeAreaPanel>();
		// The anchors 0.05 and 0.95 match a screen height of 1080: 54 / 1080 and 1026 / 1080.
		Assert.True(safe.anchorMin == new Vector2(0, 0.05f) && safe.anchorMax == new Vector2(1, 0.95f));
		var fitted = Child(popup, "Fitted", 200, 100);
		// The object is 200 by 100. AspectRelative gives 200 / 100 = 2, the inverted mode gives
		// 0.5, and at 400 by 100 the inverted mode gives 0.25.
		fitted.AddComponent<AspectToScaleFitter>().aspectMode = AspectToScaleFitter.AspectMode.AspectRelative;
		Assert.Equal(2f, fitted.transform.localScale.x);
		fitted.GetComponent<AspectToScaleFitter>().aspectMode = AspectToScaleFitter.AspectMode.InvertedAspectRelative;
		Assert.Equal(0.5f, fitted.transform.localScale.x);
		((RectTransform)fitted.transform).sizeDelta = new Vector2(400, 100);
		Assert.Equal(0.25f, fitted.transform.localScale.y);
		var scroller = new GameObject("Scroller");
		var scroll = Child(scroller, "List").AddComponent<ScrollRect>();
		var move = scroller.AddComponent<ScrollRectMove>();
		move.speed = new Vector2(0, 0.5f);
		Frames(2);
		move.OnBeginDrag(new PointerEventData());
		Frames(2);
		// A speed of 0.5 per second over two 0.1-second frames gives 0.1. The same value after all
		// four frames means the drag stopped further movement.
		Assert.True(scroll.normalizedPosition == new Vector2(0, 0.1f));
		// ttRotate is found by type name, and its fields are set through reflection.
		var rotate = new GameObject("Wheel").AddComponent(Type.GetType("ttRotate, Assembly-CSharp"));
		int ended = 0;
		void Set(string field, object value) => rotate.GetType().GetField(field).SetValue(rotate, value);
		Set("speed", 100f);
		Set("totalAngle", 450f);
		Set("OnEnd", new Action<object>(_ => ended++));
		Frames(1);
		Assert.Equal(62.83f, rotate.transform.localRotation.eulerAngles.z, 1);
		Frames(19);
		Assert.Equal(1, ended);
		// The callback runs once, and 450 degrees leaves the wheel at 450 - 360 = 90.
		Assert.Equal(90f, rotate.transform.localRotation.eulerAngles.z, 2);
	}

	[Fact]
	public void UtilitiesWork()
	{
		PlayerLoop.Reset();
		var pool = new TemplatePool<Image>(new GameObject("Row").AddComponent<Image>());
		var a = pool.Get();
		pool.Release(a);
		// A released instance is handed out again by the next Get.
		Assert.Same(a, pool.Get());
		var slot = new GameObject("Slot").AddComponent<ItemSlot>();
		slot.Init(new GameObject("Grid").transform, new Vector2(120, 80));
		var card = new GameObject("Card");
		slot.AttachChild(card.transform);
		// Attaching a card fills the slot and scales the card to 0.7, while the slot keeps its 120
		// by 80 size.
		Assert.True(!slot.isFree && card.transform.localScale.x == 0.7f && slot.GetSize() == new Vector2(120, 80));
		var button = new GameObject("Button").AddComponent<Button>();
		button.onClick.AddPersistentListener(slot, "Free");
		// The listener is stored by method name, so InvokeAll calls Free on the slot. Free empties
		// the slot and destroys the card after a frame.
		new PersistentMethodList(button.onClick).InvokeAll();
		Frames(1);
		Assert.True(slot.isFree && card == null);
		// The first of 10 items maps to a scroll factor of 1 (top) and the last to 0.
		Assert.Equal((1f, 0f), (ScrollingUtils.NthItemVScrollFactor(0, 10, 100, 300), ScrollingUtils.NthItemVScrollFactor(9, 10, 100, 300)));
		var group = new GameObject("Tabs").AddComponent<ToggleGroup>();
		var toggles = Enumerable.Range(0, 3).Select(i => Child(group.gameObject, "Tab" + i).AddComponent<Toggle>()).ToArray();
		Array.ForEach(toggles, t => t.group = group);
		group.SetOn(2);
		group.SetOn(1);
		// Turning tab 1 on after tab 2 turns tab 2 off, leaving index 1 selected.
		Assert.True(group.GetSelectionIndex() == 1 && !toggles[2].isOn);
		var tr = new GameObject("Car").transform;
		tr.position = new Vector3(1, 2, 3);
		var memento = new TransformMemento(tr);
		tr.localScale = tr.position = Vector3.zero;
		// The memento captured position (1, 2, 3) and scale 1, and restoring brings both back.
		memento.Restore(tr);
		Assert.True(tr.position == new Vector3(1, 2, 3) && tr.localScale == Vector3.one);
	}

	[Fact]
	public void DragWindowFiresAndDropsOldEntries()
	{
		int fired = 0;
		var drag = new TimeToDragIntegrator(1.0f, 100f);
		drag.DragTriggerEvent += () => fired++;
		drag.AddTimedDrag(0.5f, 60f);
		drag.AddTimedDrag(0.6f, 50f);
		Assert.Equal(0, fired);
		drag.AddTimedDrag(0.2f, 60f);
		// The first two drags already total 110, above 100, without firing, so firing depends on
		// which entries the 1.0 window still keeps, not on the running sum alone.
		Assert.Equal(1, fired);
	}
}
