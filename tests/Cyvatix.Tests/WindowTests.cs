/*
 * Tests for WindowManager and its windows: opening and closing static and animated windows, modal
 * windows taking input from those below, focus and sibling order, adding and deleting windows, and
 * windows kept across scene loads by WindowSingleton. Scene builds each manager under an inactive
 * root, wires every window event into a shared log, sets private fields, and then activates the
 * root so everything starts together. Animated windows finish opening and closing only when a test
 * sends the animation messages by hand. DoCheckInput is read as whether a window takes input,
 * which is how modal behaviour is checked.
 */
using System.Collections.Generic;
using System.Linq;
using Cyvatix.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Cyvatix.Tests
{
    public class WindowTests : EngineTest
    {
        /// <summary>
        /// Entries are "name tag", for example "Popup didOpen", in the order the window events
        /// fired.
        /// </summary>
        private readonly List<string> events = new List<string>();

        /// <summary>Builds a manager with windows under it, inactive until whole as a loaded scene is.
        /// Names starting with "Anim" get a WindowAnimated, the others a WindowStatic.</summary>
        private WindowManager Scene(bool focusable, string[] openAtStart, params string[] names)
        {
            var root = new GameObject("Windows");
            // The root stays inactive while windows are added and fields are set, so the manager
            // reads isFocusable and openWindowsList when it first wakes.
            root.SetActive(false);
            var manager = root.AddComponent<WindowManager>();
            foreach (var name in names)
            {
                var go = GameScene.Child(root, name);
                WindowBase window = name.StartsWith("Anim") ? go.AddComponent<WindowAnimated>() : go.AddComponent<WindowStatic>();
                // Each of the six window events gets a listener that logs the window it reports
                // together with a tag.
                foreach (var (e, tag) in new[] { (window.OnWillOpen, "willOpen"), (window.OnDidOpen, "didOpen"), (window.OnWillClose, "willClose"),
                    (window.OnDidClose, "didClose"), (window.OnFocus, "focus"), (window.OnBlur, "blur") })
                    e.AddListener(w => events.Add(w.name + " " + tag));
            }
            Set(manager, "isFocusable", focusable);
            // A null openAtStart means an empty list. Animated windows are opened with the "Show"
            // trigger and static ones with an empty trigger.
            Set(manager, "openWindowsList", (openAtStart ?? new string[0]).Select(n => new WindowManager.WindowToOpen
                { window = root.transform.Find(n).GetComponent<WindowBase>(), openTrigger = n.StartsWith("Anim") ? "Show" : "" }).ToList());
            root.SetActive(true);
            return manager;
        }

        /// <summary>
        /// Focus off and no windows opened at start.
        /// </summary>
        private WindowManager Scene(params string[] names) { return Scene(false, null, names); }

        private static WindowBase W(WindowManager manager, string name) { return manager.GetWindow(name); }
        private static bool Input(WindowManager manager, string name) { return W(manager, name).DoCheckInput; }

        [Fact]
        public void WindowsListedToOpenAtStartAreOpenAfterTheSceneStarts()
        {
            var manager = Scene(false, new[] { "Main", "AnimHud" }, "Main", "AnimHud", "Popup");
            // One frame lets the manager open the listed windows.
            EngineHost.Frame();

            Assert.Equal(new[] { "Main", "AnimHud" }, manager.OpenWindows.Select(w => w.name));
            // The animated window was opened through its trigger, not shown directly.
            Assert.True(W(manager, "AnimHud").GetComponent<Animator>().IsTriggerSet("Show"));
        }

        [Fact]
        public void OpenAndCloseByNameShowAndHideAStaticWindow()
        {
            var manager = Scene("Main", "Popup");
            var popup = W(manager, "Popup");
            var group = popup.GetComponent<CanvasGroup>();
            // The alpha starts at 0 so the test can see that opening sets it to 1 and closing sets
            // it back to 0.
            group.alpha = 0f;

            Assert.True(manager.OpenWindow("Popup"));
            Assert.True(popup.IsOpen && popup.gameObject.activeSelf && popup.DoCheckInput);
            Assert.Equal(1f, group.alpha);
            // Opening a window that is already open answers false.
            Assert.False(manager.OpenWindow("Popup"));

            Assert.True(manager.CloseWindow("Popup"));
            Assert.False(popup.IsOpen || popup.gameObject.activeSelf || popup.DoCheckInput);
            Assert.Equal(0f, group.alpha);
            Assert.False(manager.CloseWindow("Popup"));
            // No focus or blur entries appear because this scene keeps focus off.
            Assert.Equal(new[] { "Popup willOpen", "Popup didOpen", "Popup willClose", "Popup didClose" }, events);

            Assert.False(manager.OpenWindow("Nope"));
            Assert.False(manager.CloseWindow("Nope"));
            Assert.Null(manager.GetWindow("Nope"));
            // An unknown name logs an error with this exact text.
            Assert.Contains("Error: Windows 'Nope' not found.", Logs);
        }

        [Fact]
        public void AnimatedWindowFollowsTriggersAndAnimationEvents()
        {
            var manager = Scene("AnimPanel");
            var window = W(manager, "AnimPanel");
            var animator = window.GetComponent<Animator>();

            // An animated window refuses to open without a trigger.
            Assert.False(manager.OpenWindow("AnimPanel"));
            Assert.False(window.IsOpen);
            Assert.True(manager.OpenWindow("AnimPanel", "Show"));
            Assert.True(window.IsOpen && animator.IsTriggerSet("Show"));
            // Only willOpen fires when the trigger is set; didOpen waits for the
            // open-animation-end message.
            Assert.Equal(new[] { "AnimPanel willOpen" }, events);
            window.gameObject.SendMessage("HandleOpenAnimationEnd");
            Assert.Equal("AnimPanel didOpen", events.Last());

            // Closing also needs a trigger. With one, the window stays open but stops taking input
            // until the close animation ends.
            Assert.False(manager.CloseWindow("AnimPanel"));
            Assert.True(manager.CloseWindow("AnimPanel", "Hide"));
            Assert.True(animator.IsTriggerSet("Hide"));
            Assert.True(window.IsOpen);
            Assert.False(window.DoCheckInput);
            window.gameObject.SendMessage("HandleCloseAnimationStart");
            // willClose fires at the close animation's start message, not when CloseWindow is
            // called.
            Assert.Equal("AnimPanel willClose", events.Last());
            window.gameObject.SendMessage("HandleCloseAnimationEnd");
            Assert.False(window.IsOpen);
            Assert.Equal("AnimPanel didClose", events.Last());
        }

        [Theory]
        [InlineData("Dialog", "", "")]
        [InlineData("Dialog", "", "Hide")]
        [InlineData("AnimDialog", "Show", "Hide")]
        public void ModalWindowTakesInputFromTheWindowsBelowAndGivesItBack(string modal, string open, string close)
        {
            // A static dialog closes at once even when given a "Hide" trigger. The animated case
            // needs the end message first.
            var manager = Scene("Main", "Side", modal);
            manager.OpenWindow("Main");
            manager.OpenWindow("Side");

            Assert.True(manager.OpenModalWindow(modal, open));
            Assert.False(Input(manager, "Main") || Input(manager, "Side"));
            Assert.True(Input(manager, modal));

            Assert.True(manager.CloseWindow(modal, close));
            // While an animated modal is still closing, the windows below stay blocked. A second
            // close also answers true, and only the end message gives input back.
            if (open != "")
            {
                Assert.False(Input(manager, "Main") || Input(manager, "Side"));
                Assert.True(manager.CloseWindow(modal, close));
                W(manager, modal).gameObject.SendMessage("HandleCloseAnimationEnd");
            }
            Assert.True(Input(manager, "Main") && Input(manager, "Side"));
        }

        [Fact]
        public void ClosingTheTopOfTwoNestedModalsGivesInputBackOnlyDownToTheLowerModal()
        {
            var manager = Scene("Main", "Lower", "Top");
            manager.OpenWindow("Main");
            manager.OpenModalWindow("Lower");
            manager.OpenModalWindow("Top");
            Assert.False(Input(manager, "Main") || Input(manager, "Lower"));

            manager.CloseWindow("Top");
            // Closing the top modal unblocks only the lower modal, which still blocks Main.
            Assert.True(Input(manager, "Lower"));
            Assert.False(Input(manager, "Main"));

            manager.CloseWindow("Lower");
            Assert.True(Input(manager, "Main"));
        }

        [Fact]
        public void WindowsAreAddedLookedUpDeletedAndClosedAll()
        {
            var manager = Scene("Main", "Side");
            manager.OpenWindow("Main");
            // This window is created outside the manager and opened directly, before the manager
            // knows it.
            var extra = new GameObject("Extra").AddComponent<WindowStatic>();
            extra.Open();

            // Adding the window reparents it under the manager and, since it is already open,
            // records it as open.
            manager.AddWindow(extra);
            Assert.Same(manager.transform, extra.transform.parent);
            Assert.Equal(new[] { "Side", "Main", "Extra" }, manager.Windows.Select(w => w.name));
            Assert.Same(extra, manager.GetWindow("Extra"));
            Assert.Equal(new[] { "Main", "Extra" }, manager.OpenWindows.Select(w => w.name));

            manager.CloseAllWindows();
            Assert.Empty(manager.OpenWindows);
            // CloseAllWindows also deactivates a window that came in through AddWindow.
            Assert.False(extra.gameObject.activeSelf);

            var side = W(manager, "Side");
            // Deletion removes the window from the list at once, but the object is destroyed only
            // after the next frame.
            Assert.True(manager.DeleteWindow("Side"));
            Assert.False(manager.DeleteWindow("Nope"));
            Assert.DoesNotContain(side, manager.Windows);
            EngineHost.Frame();
            Assert.True(side == null);
        }

        [Fact]
        public void CloseAllKeepsTheRecordOfAnAnimatedWindowThatStaysOpenAndGivesItsInputBack()
        {
            var manager = Scene("AnimHud", "Dialog");
            manager.OpenWindow("AnimHud", "Show");
            manager.OpenModalWindow("Dialog");
            Assert.False(Input(manager, "AnimHud"));

            // Closed without a trigger, the animated window stays open and keeps its record, yet
            // the modal's block on it is lifted.
            manager.CloseAllWindows();
            Assert.Equal(new[] { "AnimHud" }, manager.OpenWindows.Select(w => w.name));
            Assert.True(Input(manager, "AnimHud"));
            // A new modal must block the window again, so the earlier block left no stale state
            // behind.
            manager.OpenModalWindow("Dialog");
            Assert.False(Input(manager, "AnimHud"));
            manager.CloseWindow("Dialog");
            Assert.True(Input(manager, "AnimHud"));
        }

        [Fact]
        public void DeletingAnOpenFocusedWindowTakesItsRecordAndTheFocusWithIt()
        {
            var manager = Scene(true, null, "Main", "Side", "Dialog");
            manager.OpenWindow("Main");
            manager.OpenWindow("Side");
            // Side was opened last and so held the focus. Deleting it must clear the focus as well
            // as the record.
            Assert.True(manager.DeleteWindow("Side"));
            EngineHost.Frame();
            Assert.Null(manager.FocusedWindow);

            manager.OpenModalWindow("Dialog");
            manager.CloseWindow("Dialog");
            // The deleted window must not be among those whose input the modal takes and gives
            // back.
            Assert.True(Input(manager, "Main"));
            manager.CloseAllWindows();
            Assert.Empty(manager.OpenWindows);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void FocusMovesBetweenWindowsAndBringsThemToTheFront(bool byName)
        {
            var manager = Scene(true, null, "A", "B");
            var a = W(manager, "A");
            var b = W(manager, "B");
            manager.OpenWindow("A");
            manager.OpenWindow("B");
            // With focus on, the window opened last gets the focus.
            Assert.Same(b, manager.FocusedWindow);
            events.Clear();

            Assert.True(byName ? manager.SetFocus("A") : manager.SetFocus(a));
            Assert.True(a.IsFocused);
            // Focus brings the window to the front: index 1 is the last of the two siblings.
            Assert.Equal(1, a.transform.GetSiblingIndex());
            // The old window's blur fires before the new window's focus.
            Assert.Equal(new[] { "B blur", "A focus" }, events);

            events.Clear();
            Assert.True(byName ? manager.UnsetFocus("A") : manager.UnsetFocus(a));
            Assert.Null(manager.FocusedWindow);
            Assert.Equal("A blur", events[0]);
        }

        [Fact]
        public void PointerUpOnAWindowFocusesIt()
        {
            var manager = Scene(true, null, "A", "B", "Closed");
            manager.OpenWindow("A");
            manager.OpenWindow("B");
            var a = W(manager, "A");
            // A window that is not open cannot take focus.
            Assert.False(manager.SetFocus("Closed"));

            // A pointer-up on the window focuses it, selects its object in the EventSystem and
            // moves it to index 2, the last of three siblings.
            ExecuteEvents.Execute(a.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerUpHandler);
            Assert.Same(a, manager.FocusedWindow);
            Assert.Same(a.gameObject, EventSystem.current.currentSelectedGameObject);
            Assert.Equal(2, a.transform.GetSiblingIndex());
        }

        [Fact]
        public void FocusIsRefusedWithFocusOff()
        {
            var manager = Scene("A");
            manager.OpenWindow("A");
            // With focus off, both setting and unsetting answer false and leave no selection.
            Assert.False(manager.SetFocus("A"));
            Assert.False(manager.UnsetFocus("A"));
            Assert.Null(manager.FocusedWindow);
            Assert.False(W(manager, "A").IsFocused);
            Assert.Null(EventSystem.current.currentSelectedGameObject);
        }

        [Fact]
        public void ControllerOpensOpensModallyAndClosesItsWindowOnClick()
        {
            var manager = Scene("Main", "AnimDialog");
            manager.OpenWindow("Main");
            var panel = GameScene.Child(manager.gameObject, "Buttons");
            var controller = panel.AddComponent<WindowController>();
            Set(controller, "m_windowName", "AnimDialog");
            Set(controller, "m_animGroupOpen", "Show");
            Set(controller, "m_animGroupClose", "Hide");
            var dialog = W(manager, "AnimDialog");
            var animator = dialog.GetComponent<Animator>();

            Click(panel, controller.OpenWindow);
            Assert.True(dialog.IsOpen && animator.IsTriggerSet("Show"));
            // A plain open through the controller does not block the window below.
            Assert.True(Input(manager, "Main"));

            Click(panel, controller.CloseWindow);
            Assert.True(animator.IsTriggerSet("Hide"));
            // The close animation must end before the dialog counts as closed, so the modal open
            // below starts from a closed window.
            dialog.gameObject.SendMessage("HandleCloseAnimationEnd");
            Assert.False(dialog.IsOpen);

            Click(panel, controller.OpenModalWindow);
            Assert.True(dialog.IsOpen);
            // The modal open through the controller blocks Main.
            Assert.False(Input(manager, "Main"));
        }

        private static void Click(GameObject parent, UnityEngine.Events.UnityAction action)
        {
            // A throwaway button under the given parent. The click goes through the EventSystem to
            // the listener, and the button is then destroyed at once so repeated clicks leave no
            // buttons behind.
            var button = GameScene.Button(parent, "Button", "");
            button.onClick.AddListener(action);
            ExecuteEvents.Execute(button.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            Object.DestroyImmediate(button.gameObject);
        }

        [Fact]
        public void KeptWindowIsRegisteredWithTheNextSceneAndItsCopyDestroyed()
        {
            // Both scenes are built the same way, and each has a Popup marked with
            // WindowSingleton.
            System.Action build = () =>
            {
                var manager = Scene("Main", "Popup");
                manager.transform.Find("Popup").gameObject.AddComponent<WindowSingleton>();
            };
            EngineHost.RegisterScene("Menu", build);
            EngineHost.RegisterScene("Level", build);
            EngineHost.LoadScene("Menu");
            EngineHost.Frame();
            var oldManager = WindowManager.Instance;
            var popup = W(oldManager, "Popup");
            oldManager.OpenWindow("Popup");

            // After the second load the old manager is gone. The kept popup is moved under the new
            // manager, and the new scene's own Popup copy is destroyed, leaving one
            // WindowSingleton.
            EngineHost.LoadScene("Level");
            var manager = WindowManager.Instance;
            Assert.True(oldManager == null);
            Assert.True(popup != null);
            Assert.Same(manager.transform, popup.transform.parent);
            Assert.Equal(new[] { "Main", "Popup" }, manager.Windows.Select(w => w.name));
            Assert.Same(popup, manager.GetWindow("Popup"));
            Assert.Single(Object.FindObjectsOfType<WindowSingleton>());
            // The popup's open state carries into the new manager's open list.
            Assert.Same(popup, manager.OpenWindows.Single());
        }

        [Fact]
        public void ModalOverAKeptWindowTakesItsInputAndGivesItBackAfterTheSceneComesBack()
        {
            // Lobby opens Hud at start and also has Settings; Arena has only a Hud. Both Huds are
            // WindowSingletons.
            EngineHost.RegisterScene("Lobby", () => Scene(false, new[] { "Hud" }, "Hud", "Settings").transform.Find("Hud").gameObject.AddComponent<WindowSingleton>());
            EngineHost.RegisterScene("Arena", () => Scene("Hud").transform.Find("Hud").gameObject.AddComponent<WindowSingleton>());
            EngineHost.LoadScene("Lobby");
            EngineHost.Frame();
            // The Hud captured here must be the same object after the trip to Arena and back to
            // Lobby.
            var hud = WindowManager.Instance.GetWindow("Hud");
            EngineHost.LoadScene("Arena");
            EngineHost.LoadScene("Lobby");
            var manager = WindowManager.Instance;

            Assert.True(manager.OpenModalWindow("Settings"));
            // A modal in the returned-to scene blocks the kept Hud and gives its input back on
            // close.
            Assert.False(hud.DoCheckInput);
            Assert.True(manager.CloseWindow("Settings"));
            Assert.True(hud.DoCheckInput);
            Assert.Same(hud, manager.GetWindow("Hud"));
        }
    }
}
