/*
 * Holds fixed sets of Unity IMGUI layout options as shared static arrays, so GUILayout calls can
 * pass a ready array as their options argument instead of building new options on every GUI pass.
 * Each array is created once, when the class is first used, and is then reused by every caller.
 * All sets after the first two fix a width, a height or both in pixels and turn off expansion on
 * each fixed axis, so the layout engine does not stretch those controls. The first two sets only
 * turn horizontal stretching on or off.
 */
using UnityEngine;

/// <summary>
/// The fields are readonly, but that only stops a field from pointing at a different array. The
/// array elements can still be replaced, and one array is shared by every window that passes it.
/// Writing an element would change all of those layouts at once, so callers should only pass the
/// arrays on. Sizes are in GUI pixels. For example, itemSlot is 58 by 58, which is 12 more on each
/// axis than the 46 by 46 of itemIcon and layoutFormIcon.
/// </summary>
public class GUILayoutX
{
	// define some common layout so that we don't need to calculate everytime.

	// category: expand w/h
	public static readonly GUILayoutOption[] layoutExpandWidth = new GUILayoutOption[] {
		GUILayout.ExpandWidth(true)};

	// unexpand w/h
	public static readonly GUILayoutOption[] layoutUnExpandWidth = new GUILayoutOption[] {
		GUILayout.ExpandWidth(false)};

	// top: title w/h
	public static readonly GUILayoutOption[] layoutFormIcon = new GUILayoutOption[] {
		GUILayout.Width(46), GUILayout.ExpandWidth(false),
		GUILayout.Height(46), GUILayout.ExpandHeight(false)};

	// top: title w/h
	public static readonly GUILayoutOption[] layoutFormLabel200 = new GUILayoutOption[] {
		GUILayout.Width(180), GUILayout.ExpandWidth(false)};

	// list w/h
	public static readonly GUILayoutOption[] layoutListH22 = new GUILayoutOption[] {
		GUILayout.Height(22), GUILayout.ExpandHeight(false)};

	// list w/h
	public static readonly GUILayoutOption[] layoutListW36 = new GUILayoutOption[] {
		GUILayout.Width(46), GUILayout.ExpandWidth(false)};

	// Item: Backpack Item Slot w/h $Pack
	public static readonly GUILayoutOption[] itemSlot = new GUILayoutOption[] {
		GUILayout.Width(58), GUILayout.Height(58),
		GUILayout.ExpandWidth(false), GUILayout.ExpandHeight(false)};

	// Item: Icon1 w/h $Pack
	public static readonly GUILayoutOption[] itemIcon = new GUILayoutOption[] {
		GUILayout.Width(46), GUILayout.Height(46),
		GUILayout.ExpandWidth(false), GUILayout.ExpandHeight(false)};

	// shopList w/h $Shop
	public static readonly GUILayoutOption[] shopList = new GUILayoutOption[] {
		GUILayout.Width(260), GUILayout.Height(58),
		GUILayout.ExpandWidth(false), GUILayout.ExpandHeight(false)};

	// storeList w/h $Store
	public static readonly GUILayoutOption[] storeList = new GUILayoutOption[] {
		GUILayout.Width(350), GUILayout.Height(58),
		GUILayout.ExpandWidth(false), GUILayout.ExpandHeight(false)};

	// CraftCategory w/h $CraftItemList
	public static readonly GUILayoutOption[] craftCategory= new GUILayoutOption[] {
		GUILayout.Width(260), GUILayout.Height(26),
		GUILayout.ExpandWidth(false), GUILayout.ExpandHeight(false)};

	// craftList w/h $CraftItemList
	public static readonly GUILayoutOption[] craftList= new GUILayoutOption[] {
		GUILayout.Width(240), GUILayout.Height(58),
		GUILayout.ExpandWidth(false), GUILayout.ExpandHeight(false)};

	// upgradeList w/h $CraftItemList
	public static readonly GUILayoutOption[] upgradeList= new GUILayoutOption[] {
		GUILayout.Width(260), GUILayout.Height(58),
		GUILayout.ExpandWidth(false), GUILayout.ExpandHeight(false)};

	// itemRow w/h $PlayerBagWnd
	public static readonly GUILayoutOption[] itemRow = new GUILayoutOption[] {
		GUILayout.Width(640), GUILayout.Height(52),
		GUILayout.ExpandWidth(false), GUILayout.ExpandHeight(false)};

	// filterLabel_L w/h $PlayerBagWnd
	public static readonly GUILayoutOption[] filterLabel_L = new GUILayoutOption[] {
		GUILayout.Width(80), GUILayout.Height(26),
		GUILayout.ExpandWidth(false), GUILayout.ExpandHeight(false)};

	// filterForm_R w/h $PlayerBagWnd
	public static readonly GUILayoutOption[] filterForm_R = new GUILayoutOption[] {
		GUILayout.Width(185), GUILayout.Height(26),
		GUILayout.ExpandWidth(false), GUILayout.ExpandHeight(false)};

	// filterFormSub w/h $PlayerBagWnd
	public static readonly GUILayoutOption[] filterFormSub = new GUILayoutOption[] {
		GUILayout.Width(273), GUILayout.Height(24),
		GUILayout.ExpandWidth(false), GUILayout.ExpandHeight(false)};

	// filterLabel_Option w/h $Options
	public static readonly GUILayoutOption[] filterLabelOpt = new GUILayoutOption[] {
		GUILayout.Width(265), GUILayout.Height(22),
		GUILayout.ExpandWidth(false), GUILayout.ExpandHeight(false)};

	// filterForm_Option w/h $Options
	public static readonly GUILayoutOption[] filterFormOpt = new GUILayoutOption[] {
		GUILayout.Width(265), GUILayout.Height(26),
		GUILayout.ExpandWidth(false), GUILayout.ExpandHeight(false)};

	// logGroup $GameLog
	public static readonly GUILayoutOption[] logGroup = new GUILayoutOption[] {
		GUILayout.Width(275), GUILayout.Height(90),
		GUILayout.ExpandWidth(false), GUILayout.ExpandHeight(false)};

}
