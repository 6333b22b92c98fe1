/*
 * Tests the UI controls by building each scene by hand: objects are made inactive, their private
 * fields are filled through Set, and only then are they activated, so each component reads its
 * fields when it wakes. Events are captured in lists or counters that the asserts then check.
 * Tests call EngineHost.Frame or EngineHost.Run before checking destroyed objects or anything
 * timed. Items are driven through DataItem.Select and pointer events, never through real input.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Cyvatix.Core;
using Cyvatix.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using GridLayout = Cyvatix.UI.GridLayout;

namespace Cyvatix.Tests
{
	/// <summary>An item as a game makes it: it keeps its data and raises OnSelect when chosen.</summary>
	public class DataItem : UiItem
	{
		/// <summary>
		/// Backing store for Data; it stays null until a control or test assigns it, so Title on a
		/// fresh item would throw.
		/// </summary>
		private Dictionary<string, object> m_data;
		public override Dictionary<string, object> Data { get { return m_data; } set { m_data = value; } }
		/// <summary>
		/// Raises the inherited OnSelect with this item, standing in for a user choosing it; the
		/// controls under test react to this event.
		/// </summary>
		public void Select() { OnSelect.Invoke(this); }
	}

	/// <summary>
	/// Each test builds its own scene, so no state is shared between tests except files written
	/// under persistentDataPath.
	/// </summary>
	public class UiControlsTests : EngineTest
	{
		/// <summary>An inactive object whose components get their serialized fields set before they wake.</summary>
		private static GameObject Build(string name, Transform parent = null)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			// Adding a RectTransform replaces the plain Transform, which the layout components
			// need.
			go.AddComponent<RectTransform>();
			// worldPositionStays is false, so the child keeps its local values rather than being
			// shifted to hold its world position.
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		private static T Child<T>(string name, Transform parent) where T : Component
		{
			// Unlike Build, the object stays active, so T wakes as soon as its hierarchy is
			// active; with a null parent it is a root and wakes on AddComponent.
			var go = new GameObject(name);
			go.AddComponent<RectTransform>();
			go.transform.SetParent(parent, false);
			return go.AddComponent<T>();
		}

		/// <summary>A prefab: active itself but kept under an inactive holder, so it never wakes.</summary>
		private static T Prefab<T>() where T : Component
		{
			var holder = new GameObject("Prefabs");
			holder.SetActive(false);
			return Child<T>(typeof(T).Name, holder.transform);
		}

		/// <summary>
		/// Data holds one "title" entry; Title casts it back and throws if Data is null or lacks
		/// the key.
		/// </summary>
		private static Dictionary<string, object> D(string title) { return new Dictionary<string, object> { { "title", title } }; }

		private static string Title(UiItem item) { return (string)item.Data["title"]; }

		private static void Click(GameObject target, bool up = false)
		{
			// up picks the pointer-up handler, which the slide skip reacts to; otherwise a click
			// is sent.
			var data = new PointerEventData(EventSystem.current);
			if (up) ExecuteEvents.Execute(target, data, ExecuteEvents.pointerUpHandler);
			else ExecuteEvents.Execute(target, data, ExecuteEvents.pointerClickHandler);
		}

		// ------------------------------------------------------------------ lists

		[Fact]
		public void ListBox_MakesItemsFromData_SelectsAndRemovesThem()
		{
			// The ListBox is added to the inactive root, so its container and prefab are in place
			// before it wakes.
			var root = Build("List");
			var container = Child<UiContainer>("Content", root.transform);
			var list = root.AddComponent<ListBox>();
			Set(list, "m_container", container);
			Set(list, "m_itemPrefab", Prefab<DataItem>());
			root.SetActive(true);
			var changed = new List<UiItem>();
			list.OnCurrentChanged.AddListener(changed.Add);

			// Two items come from the prefab, one ready item is adopted and one is made with no
			// data given, giving Size 4.
			list.AddItems(D("a"), D("b"));
			list.AddItem(Child<DataItem>("Ready", root.transform));
			list.CreateItem();

			Assert.Equal(4, list.Size);
			Assert.Equal(new[] { "a", "b" }, list.Items.Take(2).Select(Title));
			((DataItem)list.Items[1]).Select();
			// One selection raises OnCurrentChanged exactly once, with the chosen item.
			Assert.Equal(new[] { list.Items[1] }, changed);
			Assert.Equal(1, list.CurrentIndex);
			Assert.Same(list.Items[1], list.CurrentItem);
			Assert.Equal("b", list.CurrentData["title"]);

			// RemoveItem detaches the item and returns it without destroying it; the current item
			// "b" survives the shift of indices.
			var removed = (DataItem)list.RemoveItem(0);
			Assert.Null(removed.transform.parent);
			Assert.Equal("b", list.CurrentData["title"]);
			// A removed item is no longer listened to, so its Select adds nothing to changed.
			removed.Select();
			Assert.Single(changed);
			// Index 0 now holds "b", the current item, so deleting it clears CurrentItem and
			// leaves 4 − 2 = 2 items.
			Assert.True(list.DeleteItem(0));
			Assert.Null(list.CurrentItem);
			Assert.Equal(2, list.Size);
			list.Clear();
			Assert.Equal(0, list.Size);
		}

		[Fact]
		public void ComboBox_MenuTogglesList_PickingCopiesDataToMenu()
		{
			var root = Build("Combo");
			// The list already holds items "a" and "b" before the ComboBox wakes; it takes them
			// over and copies the first one's data to the menu.
			var menu = Child<DataItem>("Menu", root.transform);
			var container = Child<UiContainer>("List", root.transform);
			Child<DataItem>("A", container.transform).Data = D("a");
			Child<DataItem>("B", container.transform).Data = D("b");
			var combo = root.AddComponent<ComboBox>();
			Set(combo, "m_container", container);
			Set(combo, "m_menu", menu);
			Set(combo, "m_itemPrefab", Prefab<DataItem>());
			root.SetActive(true);
			int shown = 0;
			var changed = new List<UiItem>();
			combo.OnShowContainer.AddListener(() => shown++);
			combo.OnCurrentChanged.AddListener(changed.Add);
			Assert.Equal("a", Title(menu));

			// The list starts shown, so the first menu selection hides it and the second shows it
			// again, raising OnShowContainer once.
			menu.Select();
			Assert.False(container.gameObject.activeSelf);
			menu.Select();
			Assert.True(container.gameObject.activeSelf);
			Assert.Equal(1, shown);

			var b = (DataItem)combo.Items[1];
			// Picking an item copies its data to the menu, closes the list and makes it current.
			b.Select();
			Assert.Equal("b", Title(menu));
			Assert.False(container.gameObject.activeSelf);
			Assert.Equal(new UiItem[] { b }, changed);
			Assert.Same(b, combo.CurrentItem);

			combo.ShowContainer();
			combo.AddItems(D("c"));
			combo.CreateItem();
			// Two existing items, one from data and one created give 4.
			Assert.Equal(4, combo.Size);
			var a = (DataItem)combo.RemoveItem(0);
			Assert.Equal("a", Title(a));
			Assert.Same(b, combo.CurrentItem);
			// Index 0 now holds "b", the current item; after deleting it, the new first item "c"
			// becomes current and its data goes to the menu.
			Assert.True(combo.DeleteItem(0));
			Assert.Equal("c", Title(combo.Items[0]));
			Assert.Same(combo.Items[0], combo.CurrentItem);
			Assert.Equal("c", Title(menu));
			// A removed item no longer drives the menu.
			a.Select();
			Assert.Equal("c", Title(menu));
			combo.Clear();
			Assert.Equal(0, combo.Size);
			// An empty ComboBox reports CurrentIndex −1.
			Assert.Equal(-1, combo.CurrentIndex);
		}

		[Fact]
		public void UiContainer_AddedItemsJoinItemsAfterTheyWereRead()
		{
			var go = Build("Container");
			var container = go.AddComponent<UiContainer>();
			go.SetActive(true);
			// With no children the container wakes empty.
			Assert.Equal(0, container.Size);

			var a = Child<DataItem>("A", null);
			var b = Child<DataItem>("B", null);
			container.AddItem(a);
			container.AddItem(b);
			Assert.Equal(new UiItem[] { a, b }, container.Items);

			Assert.Same(a, container.RemoveItem(0));
			// Only one item is left, so index 1 is out of range and RemoveItem returns null
			// instead of throwing.
			Assert.Null(container.RemoveItem(1));
			Assert.Null(a.transform.parent);
			Assert.True(container.DeleteItem(0));
			// DeleteItem reports false once there is nothing at the index.
			Assert.False(container.DeleteItem(0));
			Assert.Equal(0, container.Size);

			container.AddItem(a);
			// Hide and Show switch the container's own active flag.
			container.Hide();
			Assert.False(go.activeSelf);
			container.Show();
			Assert.True(go.activeSelf);
			container.Clear();
			// Unity's overloaded == reports a destroyed object as null; here that holds right
			// after Clear, with no frame advanced.
			Assert.True(a == null);
			Assert.Equal(0, container.Size);
		}

		[Fact]
		public void TabControl_ShowsSelectedPage_KeepsCurrentPageWhenAnotherIsRemoved()
		{
			var root = Build("Tabs");
			var tabs = root.AddComponent<TabControl>();
			// The tab header is a separate root object, not a child of the TabControl.
			var header = Child<UiContainer>("Header", null);
			Set(tabs, "m_tabContainer", header);
			Set(tabs, "m_itemPrefab", Prefab<DataItem>());
			root.SetActive(true);
			var pages = new[] { new GameObject("A"), new GameObject("B"), new GameObject("C") };

			// Add makes one tab per page, named after the page, shows the first page and
			// deactivates the rest.
			tabs.Add(pages);
			Assert.Equal(3, tabs.Size);
			Assert.Equal(new[] { "A", "B", "C" }, Enumerable.Range(0, 3).Select(i => tabs.GetItem(i).name));
			Assert.Same(pages[0], tabs.CurrentPage);
			Assert.Equal(new[] { true, false, false }, pages.Select(p => p.activeSelf));

			((DataItem)tabs.GetItem(2)).Select();
			Assert.Same(pages[2], tabs.CurrentPage);
			Assert.Equal(new[] { false, false, true }, pages.Select(p => p.activeSelf));

			// Remove returns the page without destroying it; the current page C is kept as indices
			// shift.
			Assert.Same(pages[0], tabs.Remove(0));
			Assert.Same(pages[2], tabs.CurrentPage);
			// Delete destroys page B, which only reads as null after a frame.
			Assert.True(tabs.Delete(0));
			Assert.Same(pages[2], tabs.CurrentPage);
			Assert.True(pages[2].activeSelf);
			Assert.Equal(1, tabs.Size);
			EngineHost.Frame();
			Assert.True(pages[1] == null);
			// One tab, named after C, is left in the header.
			Assert.Equal(new[] { "C" }, header.Items.Select(t => t.name));

			tabs.Clear();
			// Clear destroys the last page as well; a frame is advanced before checking it.
			EngineHost.Frame();
			Assert.Equal(0, tabs.Size);
			Assert.Null(tabs.CurrentPage);
			Assert.True(pages[2] == null);
			Assert.Equal(0, header.Size);
		}

		[Fact]
		public void TabControl_RemovingTheCurrentPageShowsThePreviousOneOrTheNewFirst()
		{
			var root = Build("Tabs");
			var tabs = root.AddComponent<TabControl>();
			Set(tabs, "m_tabContainer", Child<UiContainer>("Header", null));
			Set(tabs, "m_itemPrefab", Prefab<DataItem>());
			root.SetActive(true);
			var pages = new[] { new GameObject("A"), new GameObject("B"), new GameObject("C") };
			tabs.Add(pages);
			((DataItem)tabs.GetItem(2)).Select();

			// The current last page is removed, so the page before it, B, is shown; index 2 no
			// longer exists.
			tabs.Remove(2);
			Assert.Same(pages[1], tabs.CurrentPage);
			Assert.True(pages[1].activeSelf);
			Assert.Null(tabs.GetItem(2));

			((DataItem)tabs.GetItem(0)).Select();
			// A was current and first, so the new first page, B, is shown.
			tabs.Remove(0);
			Assert.Same(pages[1], tabs.CurrentPage);
			Assert.True(pages[1].activeSelf);
			tabs.Remove(0);
			var next = new GameObject("D");
			// After the control has been emptied, a newly added page becomes current and active.
			tabs.Add(new[] { next });
			Assert.Same(next, tabs.CurrentPage);
			Assert.True(next.activeSelf);
		}

		// ------------------------------------------------------------------ grid and inventory

		private static GridLayout Grid(GameObject go, int rows, int columns, int children)
		{
			// The GridLayoutGroup is added first, because GridLayout sets its constraint and reads
			// its spacing and padding.
			go.AddComponent<GridLayoutGroup>();
			var grid = go.AddComponent<GridLayout>();
			Set(grid, "m_rows", rows);
			Set(grid, "m_columns", columns);
			// Each child is a plain Image standing in for an item.
			for (var i = 0; i < children; i++) Child<Image>("Item" + i, go.transform);
			return grid;
		}

		[Fact]
		public void GridLayout_PutsChildrenInCells_SizesTheLayout()
		{
			var go = Build("Grid");
			var grid = Grid(go, 2, 3, 4);
			var layout = go.GetComponent<GridLayoutGroup>();
			layout.spacing = new Vector2(10, 10);
			layout.padding = new RectOffset(5, 5, 5, 5);
			go.SetActive(true);

			// A 2×3 grid gets six cells, although only four items exist; the items move into the
			// cells.
			Assert.Equal(6, go.transform.childCount);
			Assert.Equal(4, grid.Size);
			// CountItems is (rows, columns).
			Assert.Equal(new Vector2(2, 3), grid.CountItems);
			Assert.Equal(new[] { "Item0", "Item1", "Item2" }, grid.Items[0].Select(i => i.name));
			// Items are filled row by row, so the fourth item starts row 1 and the last two cells
			// stay empty.
			Assert.Equal(new[] { "Item3", null, null }, grid.Items[1].Select(i => i?.name));
			Assert.Equal(GridLayoutGroup.Constraint.FixedColumnCount, layout.constraint);
			Assert.Equal(3, layout.constraintCount);
			// The default cell is 100×100: width 5+5 + 3·100 + 2·10 = 330, height 5+5 + 2·100 + 10
			// = 220.
			Assert.Equal(new Vector2(330, 220), go.GetComponent<RectTransform>().sizeDelta);

			grid.CountItems = new Vector2(3, 2);
			// Now with 3 rows and 2 columns: width 10 + 200 + 10 = 220, height 10 + 300 + 20 =
			// 330.
			Assert.Equal(new Vector2(220, 330), go.GetComponent<RectTransform>().sizeDelta);
			Assert.Equal(2, layout.constraintCount);
		}

		[Fact]
		public void GridLayout_ResizedAfterAwake_CellsFollowTheSizeAndItemsKeepTheirOrder()
		{
			var go = Build("Grid");
			var grid = Grid(go, 2, 2, 3);
			go.SetActive(true);

			grid.CountItems = new Vector2(3, 2);
			// The flat index is row·columns + column, so (2, 1) in a 3×2 grid is index 5.
			grid.Push(new GameObject("x"), 2, 1);
			Assert.Equal(6, go.transform.childCount);
			Assert.Equal(new[] { "Item0", "Item1", "Item2", null, null, "x" }, Enumerable.Range(0, 6).Select(i => grid.GetItem(i)?.name));

			grid.CountItems = new Vector2(1, 2);
			// Shrinking to 1×2 keeps only Item0 and Item1; the extra cells are gone from the
			// hierarchy only after a frame.
			Assert.Equal(2, grid.Size);
			Assert.Null(grid.GetItem(2));
			EngineHost.Frame();
			Assert.Equal(2, go.transform.childCount);
		}

		[Fact]
		public void GridLayout_PushPopReplaceAndRemoveMoveItemsBetweenCells()
		{
			var go = Build("Grid");
			var grid = Grid(go, 2, 2, 1);
			go.SetActive(true);
			GameObject Item(string name) { return new GameObject(name); }

			// Row 1 has just two columns, so only r0 and r1 appear in it.
			grid.PushRow(1, new List<GameObject> { Item("r0"), Item("r1"), Item("r2") });
			// Column 1 fills from the top: (0, 1) was empty and gets c0, while (1, 1) keeps r1.
			grid.PushColumn(1, new List<GameObject> { Item("c0") });
			Assert.Equal(new[] { "r0", "r1" }, grid.GetRow(1).Select(i => i.name));
			Assert.Equal(new[] { "c0", "r1" }, grid.GetColumn(1).Select(i => i.name));
			// Index 2 is (1, 0) in a 2×2 grid; index 9 is out of range and returns null.
			Assert.Equal("r0", grid.GetItem(2).name);
			Assert.Null(grid.GetItem(9));

			var popped = grid.Pop(0, 0);
			Assert.Equal("Item0", popped.name);
			// Pop empties the cell and detaches the item from the grid.
			Assert.Null(popped.transform.parent);
			// Replacing an empty cell returns null.
			Assert.Null(grid.ReplaceItem(0, 0, Item("x")));
			Assert.Equal("x", grid.GetItem(0, 0).name);
			var old = grid.ReplaceRow(1, new List<GameObject> { Item("n0"), Item("n1") });
			Assert.Equal(new[] { "r0", "r1" }, old.Select(i => i.name));
			// With one new item only the top cell of column 1 is replaced, so only c0 comes back.
			Assert.Equal(new[] { "c0" }, grid.ReplaceColumn(1, new List<GameObject> { Item("m0") }).Select(i => i.name));
			Assert.Equal("x", grid.ReplaceItem(0, 0, popped).name);
			Assert.Equal(new[] { "Item0", "m0" }, grid.GetRow(0).Select(i => i.name));

			// Items can be removed by object, by (row, column) or by flat index; index 3 is (1,
			// 1), holding n1.
			grid.Remove(popped);
			grid.Remove(1, 0);
			grid.Remove(3);
			EngineHost.Frame();
			Assert.Equal(1, grid.Size);
			Assert.Equal("m0", grid.GetItem(0, 1).name);
		}

		[Fact]
		public void GridLayout_EnablesGraphicsByRowColumnAndItem_SortsCells()
		{
			var go = Build("Grid");
			var grid = Grid(go, 2, 2, 4);
			go.SetActive(true);
			bool[] Enabled() { return Enumerable.Range(0, 4).Select(i => grid.GetItem(i).GetComponent<Image>().enabled).ToArray(); }

			grid.DisableRow(0);
			// Row 0 covers flat indices 0 and 1.
			Assert.Equal(new[] { false, false, true, true }, Enabled());
			grid.EnableRow(0);
			grid.DisableColumn(1);
			// Column 1 covers flat indices 1 and 3.
			Assert.Equal(new[] { true, false, true, false }, Enabled());
			grid.EnableColumn(1);
			grid.DisableItem(1, 0);
			grid.DisableItem(0);
			// (1, 0) is flat index 2, so indices 0 and 2 are off.
			Assert.Equal(new[] { false, true, false, true }, Enabled());
			grid.EnableItem(1, 0);
			grid.EnableItem(0);
			Assert.All(Enabled(), Assert.True);

			// The comparer receives cells and compares the name of each cell's first child in
			// reverse, so the items go in descending order.
			grid.Sort((a, b) => string.CompareOrdinal(b.GetChild(0).name, a.GetChild(0).name));
			Assert.Equal(new[] { "Item3", "Item2" }, grid.GetRow(0).Select(i => i.name));
			// Sorting moves the items into other cells: the first cell in the hierarchy now holds
			// Item3.
			Assert.Equal("Item3", go.transform.GetChild(0).GetChild(0).name);
		}

		[Fact]
		public void Inventory_HoldsUpToItsMaximum_ReportsEmptyWhenTheLastLeaves()
		{
			var go = Build("Inventory");
			var inventory = go.AddComponent<Inventory>();
			// The GridLayout is fetched from the same object after Inventory is added.
			var grid = go.GetComponent<GridLayout>();
			Set(grid, "m_rows", 2);
			Set(grid, "m_columns", 2);
			Set(inventory, "m_size", new Vector2(2, 2));
			Set(inventory, "m_maxObjects", 3);
			go.SetActive(true);
			var empty = new List<bool>();
			inventory.OnEmpty.AddListener(empty.Add);
			var items = new[] { "a", "b", "c", "d" }.Select(n => new GameObject(n)).ToArray();
			items[1].transform.localPosition = new Vector3(1, 2, 0);

			// m_maxObjects is 3, so the fourth Add is refused even though the 2×2 grid has a free
			// cell.
			Assert.Equal(new[] { true, true, true, false }, items.Select(inventory.Add));
			Assert.Same(items[1], inventory.GetObject("b"));
			Assert.Null(inventory.GetObject("d"));
			// b was added second and sits at (0, 1); it keeps the local position set before Add.
			Assert.Equal(new Vector3(1, 2, 0), inventory.GetSlotPosition(0, 1));
			// (1, 1) is empty, so no position is returned.
			Assert.Null(inventory.GetSlotPosition(1, 1));

			Assert.Same(items[0], inventory.RemoveObject("a"));
			Assert.Null(items[0].transform.parent);
			inventory.DeleteObject("b");
			EngineHost.Frame();
			Assert.True(items[1] == null);
			// c is still held, so OnEmpty has not fired yet.
			Assert.Empty(empty);
			inventory.RemoveObject("c");
			// Removing the last object raises OnEmpty with true.
			Assert.Equal(new[] { true }, empty);
		}

		// ------------------------------------------------------------------ pagination

		private static Toggle Dot(string name, Transform parent)
		{
			var toggle = Child<Toggle>(name, parent);
			// The Toggle's own Image is what the fade test reads as image; the Check child is the
			// graphic that marks it on.
			toggle.targetGraphic = toggle.gameObject.AddComponent<Image>();
			toggle.graphic = Child<Image>("Check", toggle.transform);
			return toggle;
		}

		[Fact]
		public void PaginationBar_ValueTurnsOnItsDot_FadesAfterDelay()
		{
			var go = Build("Bar");
			var bar = go.AddComponent<PaginationBar>();
			// m_isHide starts the dots faded, as the zero alpha below shows.
			Set(bar, "m_isHide", true);
			var dots = new[] { Dot("0", go.transform), Dot("1", go.transform), Dot("2", go.transform) };
			go.SetActive(true);
			bool[] On() { return dots.Select(d => d.isOn).ToArray(); }

			Assert.Equal(new[] { true, false, false }, On());
			Assert.Equal(0f, dots[1].image.color.a);
			// Among three dots, 0.6 picks the middle one.
			bar.Value = 0.6f;
			Assert.Equal(new[] { false, true, false }, On());
			// Only x is used and it is clamped to 1, so the last dot turns on and Value reads 1.
			bar.SetValue(new Vector2(1.5f, 0));
			Assert.Equal(new[] { false, false, true }, On());
			Assert.Equal(1f, bar.Value);

			bar.ShowBar();
			Assert.Equal(1f, dots[0].image.color.a);
			// The bar is still fully shown after 1.9 s, part-faded at 2.5 s and almost gone by 3.5
			// s.
			EngineHost.Run(1.9f);
			Assert.Equal(1f, dots[0].graphic.color.a);
			EngineHost.Run(0.6f);
			Assert.InRange(dots[0].image.color.a, 0.1f, 0.9f);
			EngineHost.Run(1f);
			Assert.True(dots[0].image.color.a <= 0.05f);
			// A new ShowBar brings it back to full alpha.
			bar.ShowBar();
			Assert.Equal(1f, dots[2].graphic.color.a);

			var extra = Dot("3", go.transform);
			bar.AddDot(extra);
			// Value 1 now picks the added fourth dot.
			bar.Value = 1f;
			Assert.True(extra.isOn);
			Assert.False(dots[2].isOn);
			// DeleteDot destroys the last dot after a frame, after which Value 1 again picks
			// dots[2].
			bar.DeleteDot();
			EngineHost.Frame();
			Assert.True(extra == null);
			bar.Value = 1f;
			Assert.True(dots[2].isOn);
		}

		// ------------------------------------------------------------------ slides

		private static T Slide<T>(string name, Transform parent, float lifeTime) where T : SlideBase
		{
			var slide = Child<T>(name, parent);
			slide.LifeTime = lifeTime;
			return slide;
		}

		private static byte[] Png(int width, int height)
		{
			// 33 bytes are enough for the size reads; the width and height go high byte first into
			// indices 18–19 and 22–23, for example 800 as 3 and 32.
			var data = new byte[33];
			new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }.CopyTo(data, 0);
			data[18] = (byte)(width >> 8); data[19] = (byte)width;
			data[22] = (byte)(height >> 8); data[23] = (byte)height;
			return data;
		}

		[Fact]
		public void SlideController_BuildsImageSlidesFromConfig_ChangesOnTimeAndClick()
		{
			string data = Application.persistentDataPath;
			// The config is named without its extension below; the "other" entry has no prefab
			// entry, so no slide is built for it.
			File.WriteAllText(Path.Combine(data, "intro.json"),
				"[{\"type\":\"image\",\"path\":\"one.png\",\"life_time\":2},{\"type\":\"image\",\"path\":\"two.png\",\"life_time\":1.5},{\"type\":\"other\"}]");
			File.WriteAllBytes(Path.Combine(data, "one.png"), Png(800, 600));
			File.WriteAllBytes(Path.Combine(data, "two.png"), Png(320, 200));
			var prefab = Prefab<SlideImage>();
			var entry = new SlideControllerBase.Data();
			Set(entry, "m_type", "image");
			Set(entry, "m_slide", prefab);

			var go = Build("Slides");
			// A slide already under the object; after the config loads it is no longer one of the
			// two children.
			Slide<SlideBase>("Old", go.transform, 1);
			var controller = go.AddComponent<SlideControllerBase>();
			Set(controller, "m_doUseConfigFile", true);
			Set(controller, "m_configPath", "intro");
			Set(controller, "m_doAutoChange", true);
			Set(controller, "m_doClickSkip", true);
			Set(controller, "m_slideTypePrefabs", new[] { entry });
			var events = new List<string>();
			controller.OnSingleSlideFinished.AddListener(() => events.Add("single"));
			controller.OnAllSlidesFinished.AddListener(() => events.Add("all"));
			go.SetActive(true);

			var slides = go.GetComponentsInChildren<SlideImage>(true);
			Assert.Equal(2, slides.Length);
			Assert.Equal(2, go.transform.childCount);
			// The first image takes its size from the file's width and height, 800×600.
			Assert.Equal(new Vector2(800, 600), slides[0].Image.rectTransform.sizeDelta);
			Assert.Equal(320, slides[1].Image.sprite.texture.width);
			Assert.Equal(new[] { 2f, 1.5f }, slides.Select(s => s.LifeTime));
			Assert.True(slides[0].Animator.GetBool("Show"));

			EngineHost.Frame();
			// The animation events are sent by hand; the two-second life time counts from the end
			// of the show animation.
			slides[0].SendMessage("HandleShowAnimationFinished");
			EngineHost.Run(1.9f);
			Assert.True(slides[0].Animator.GetBool("Show"));
			EngineHost.Run(0.2f);
			// Between 1.9 s and 2.1 s the life time runs out and hiding starts, but no event fires
			// until the hide animation ends.
			Assert.False(slides[0].Animator.GetBool("Show"));
			Assert.Empty(events);
			slides[0].SendMessage("HandleHideAnimationFinished");
			Assert.False(slides[0].gameObject.activeSelf);
			// When hiding ends, the slide is deactivated, OnSingleSlideFinished fires and the next
			// slide starts showing.
			Assert.Equal(new[] { "single" }, events);
			Assert.True(slides[1].Animator.GetBool("Show"));

			EngineHost.Frame();
			slides[1].SendMessage("HandleShowAnimationFinished");
			// A pointer-up on the slide skips it, so hiding starts at once.
			Click(slides[1].gameObject, up: true);
			Assert.False(slides[1].Animator.GetBool("Show"));
			slides[1].SendMessage("HandleHideAnimationFinished");
			// The last slide raises both the single and the all event.
			Assert.Equal(new[] { "single", "single", "all" }, events);
			EngineHost.Run(3f);
			// With no slides left, the timer raises nothing more.
			Assert.Equal(3, events.Count);
		}

		[Fact]
		public void SlideCross_ShowsNextAsCurrentStartsHiding_FinishStopsTheCurrentSlide()
		{
			var go = Build("Slides");
			var slides = new[] { Slide<SlideBase>("A", go.transform, 1), Slide<SlideBase>("B", go.transform, 1), Slide<SlideBase>("C", go.transform, 1) };
			var controller = go.AddComponent<SlideControllerCross>();
			controller.DoAutoChange = true;
			int all = 0, single = 0;
			controller.OnAllSlidesFinished.AddListener(() => all++);
			controller.OnSingleSlideFinished.AddListener(() => single++);
			var previousShownWhenBShows = new List<bool>();
			// Records whether A was still active at the moment B finished showing.
			slides[1].OnDidShow.AddListener(s => previousShownWhenBShows.Add(slides[0].gameObject.activeSelf));
			go.SetActive(true);

			Assert.Equal(new[] { true, false, false }, slides.Select(s => s.IsVisible));
			EngineHost.Run(1.05f);
			Assert.Equal(new[] { false, true, false }, slides.Select(s => s.IsVisible));
			// A was still active when B showed, so the next slide shows while the current one is
			// still hiding.
			Assert.Equal(new[] { true }, previousShownWhenBShows);
			Assert.Equal(1, single);

			Assert.True(controller.Finish());
			// A second Finish reports false and changes nothing.
			Assert.False(controller.Finish());
			Assert.Equal(new[] { false, false, false }, slides.Select(s => s.IsVisible));
			Assert.Equal(1, all);
			EngineHost.Run(3f);
			// Finish stops the sequence: C never shows.
			Assert.False(slides[2].IsVisible);
			Assert.Equal(1, all);
		}

		[Fact]
		public void SlideController_FinishAfterTheFirstSlideHidesTheVisibleOne()
		{
			var go = Build("Slides");
			var slides = new[] { Slide<SlideBase>("A", go.transform, 1), Slide<SlideBase>("B", go.transform, 1) };
			var controller = go.AddComponent<SlideControllerBase>();
			controller.DoAutoChange = true;
			int all = 0;
			controller.OnAllSlidesFinished.AddListener(() => all++);
			go.SetActive(true);
			EngineHost.Run(1.05f);
			Assert.Equal(new[] { false, true }, slides.Select(s => s.IsVisible));

			Assert.True(controller.Finish());
			// Finish hides the visible slide and raises OnAllSlidesFinished once.
			Assert.False(slides[1].IsVisible);
			Assert.Equal(1, all);
		}

		// ------------------------------------------------------------------ stickers and dice

		[Fact]
		public void StickersButton_ShowsStickersByName_ClickGoesToLockWhileLocked()
		{
			var go = Build("Button");
			var button = go.AddComponent<StickersButton>();
			Set(button, "m_lockSticker", "Lock");
			var stickers = new[] { new GameObject("New"), new GameObject("Lock") };
			foreach (var s in stickers) s.transform.SetParent(go.transform);
			go.SetActive(true);
			int clicks = 0, locked = 0;
			button.OnClick.AddListener(() => clicks++);
			button.OnClickLock.AddListener(() => locked++);

			// Every sticker is hidden when the button wakes.
			Assert.All(stickers, s => Assert.False(s.activeSelf));
			Assert.True(button.ShowSticker("New"));
			Assert.True(stickers[0].activeSelf);
			Assert.True(button.HideSticker("New"));
			Assert.False(stickers[0].activeSelf);
			// Stickers are found by child name; an unknown name returns false.
			Assert.False(button.ShowSticker("Missing"));

			Click(go);
			button.IsLocked = true;
			// Locking shows the sticker named by m_lockSticker.
			Assert.True(stickers[1].activeSelf);
			Click(go);
			// The unlocked click reached OnClick and the locked one reached OnClickLock, never
			// both.
			Assert.Equal((1, 1), (clicks, locked));
		}

		[Fact]
		public void BaseDices_CastsWithinBounds_RejectsBadBoundsAndCounts()
		{
			var dices = new GameObject("Dice").AddComponent<BaseDices>();
			// Max is set before Min, so neither assignment is ever checked against the other's old
			// value.
			dices.Max = 6;
			dices.Min = 1;
			int[] ready = null;
			dices.OnReady.AddListener(v => ready = v);

			dices.ExCast(300);
			Assert.Equal(300, ready.Length);
			// 300 throws are enough to expect every face from 1 to 6 at least once.
			Assert.Equal(Enumerable.Range(1, 6), ready.Distinct().OrderBy(v => v));
			Assert.Empty(dices.Cast(0));
			// A count of zero gives an empty array; a negative count gives null.
			Assert.Null(dices.Cast(-1));

			dices.Min = 7;
			dices.Max = 0;
			// 7 is above Max and 0 below Min, so both are rejected, a warning is logged for each
			// and the bounds stay (1, 6).
			Assert.Equal((1, 6), (dices.Min, dices.Max));
			Assert.Equal(2, Logs.Count(l => l.StartsWith("Warning")));
			// Writing the field directly skips the setter's check and leaves Min 9 above Max 6.
			Set(dices, "m_min", 9);
			dices.ExCast(2);
			// ready is only written by the listener, so OnReady was raised with null, replacing
			// the earlier array.
			Assert.Null(ready);
		}
	}
}
