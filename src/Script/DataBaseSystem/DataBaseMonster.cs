/*
 * Holds one monster's data record and builds it from a parsed Hashtable tree. The record covers
 * its actions, its named AI conditions, its base behaviour, four per-difficulty behaviour sets and
 * its stat growth. createFromHash is the entry point: it sets the id, decodes each action through
 * ActionData.decodeHash, then the conditions, then the behaviour blocks. getAICondition and
 * GetMonAtkData later read the four-slot Behav_Diff array that those decode steps fill. Numbers in
 * the tree arrive boxed as double and many are divided by 1000 on read. assetLoad resolves effect
 * assets from a per-monster bundle for getPreload.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[System.Serializable]
[DataBase.Setting("DataBase/Monster/", "dbMonster{0:000000}", true, 10000)]
public class DataBaseMonster : DataBase
{
// Fields
public int monID;
/// <summary>
/// Every decoded action, sorted by actionKey after getActionDataFromHash. getPreload,
/// getActionName, getActionFatal and GetMonAtkData all read from it.
/// </summary>
public List<ActionData> allActionData;
/// <summary>
/// Named AI conditions, filled by createFromHash. getAICondition picks from them by the names each
/// difficulty lists.
/// </summary>
public List<AICondition.Condition_Class> allConditionData;
public MonBehavier_Base Behav_Base;
/// <summary>
/// Indexed 0 normal, 1 hard, 2 challenge, 3 extreme, the same order as DifficultLevel and the key
/// prefixes in getBehavDataFromHash. Every diff argument in this class must be 0 to 3.
/// </summary>
public MonBehavier_Difficult[] Behav_Diff;
public StatSetting statSettingData;
public Dictionary<string, UnitMotionCurve> MonMontionCurve;
/// <summary>
/// Holds the original, uncloned actions keyed by actionKey. It is filled once, on the first
/// GetMonAtkData call that finds it empty.
/// </summary>
public Dictionary<string, ActionData> monAllAtk;
public Dictionary<int, ActionData> monAllAtkID;

// Methods
public DataBaseMonster ( )
{
this.allActionData = new List<ActionData>();
// Four default slots, so a difficulty missing from the data still has empty action, condition and
// mode lists rather than null.
this.Behav_Diff = new MonBehavier_Difficult[] { new MonBehavier_Difficult(), new MonBehavier_Difficult(), new MonBehavier_Difficult(), new MonBehavier_Difficult() };
this.statSettingData = new StatSetting();
this.MonMontionCurve = new Dictionary<string, UnitMotionCurve>();
this.monAllAtk = new Dictionary<string, ActionData>();
this.monAllAtkID = new Dictionary<int, ActionData>();
}
/// <summary>
/// Builds an AICondition from the conditions named in Behav_Diff[diff].conditionList, looking each
/// name up in allConditionData.
/// </summary>
public AICondition getAICondition (int diff)
{
List<AICondition.Condition_Class> cur = new List<AICondition.Condition_Class>();
// The outer loop follows the difficulty's name order, so the result keeps that order. A name
// matching several conditions adds each of them, and a name matching none adds nothing.
this.Behav_Diff[diff].conditionList.ForEach(delegate (string behav_c) {
this.allConditionData.ForEach(delegate (AICondition.Condition_Class all_c) {
if (all_c.Name == behav_c) {
cur.Add(all_c);
}
return;
} );
return;
} );
return new AICondition(cur);
}
/// <summary>
/// Returns a fresh dictionary of cloned actions whose Chance, CoolDown, Delay and interval come
/// from the chosen difficulty. Callers can therefore change timing state on the result without
/// touching allActionData.
/// </summary>
public Dictionary<string, ActionData> GetMonAtkData (int diff)
{
Dictionary<string, ActionData> res = new Dictionary<string, ActionData>();
// Only the first call fills the cache, and it also resets LastTimeUse to 0 on the original
// actions.
if (this.monAllAtk.Count == 0) {
this.allActionData.ForEach(delegate (ActionData act) {
act.LastTimeUse = 0f;
// Dictionary.Add throws ArgumentException if two actions share an actionKey.
this.monAllAtk.Add(act.actionKey, act);
return;
} );
}
ExMethode.ForEach_(this.allActionData, delegate (ActionData atk) {
ActionData clone = atk.GetDataClone();
// The fields are zeroed first, so an action not listed for this difficulty ends with Chance 0,
// which HaveChance reports as false.
clone.Chance = 0;
clone.CoolDown = 0f;
clone.Delay = 0f;
clone.LastTimeUse = 0f;
// If several entries name the same action, the last matching entry wins.
this.Behav_Diff[diff].actionList.ForEach(delegate (MonBehavier_Difficult.Behave_Action_List act) {
if (act.uniqeActionId == clone.actionKey) {
clone.Chance = act.chance;
clone.CoolDown = act.cooldown;
clone.Delay = act.delay;
// An interval of 0 means none. In that case haveInterval and Interval keep whatever
// MemberwiseClone copied from the source action.
if (act.interval > 0f) {
clone.haveInterval = true;
clone.Interval = new IntervalX(act.interval);
}
}
return;
} );
res.Add(atk.actionKey, clone);
return;
} );
return res;
}
/// <summary>
/// Grows HP linearly from level 1: base plus floored flat growth plus floored percent-of-base
/// growth. Example: Hp 100, Hp_G_Con 10.5, Hp_G_Per 5 at level 3 gives level 2, so 100 + floor(21)
/// + floor(100*0.05*2 = 10) = 131. Level 1 returns the base value.
/// </summary>
public int getParameterHPMax_ByLevel ( int level )
{
level--;
return this.statSettingData.Hp + Mathf.FloorToInt(this.statSettingData.Hp_G_Con * level) + Mathf.FloorToInt(this.statSettingData.Hp * (this.statSettingData.Hp_G_Per * 0.01f) * level);
}
public int getParameterAttack_ByLevel ( int level )
{
// Uses the same formula as HP, with the attack base and growth fields.
level--;
return this.statSettingData.Attack + Mathf.FloorToInt(this.statSettingData.Attack_G_Con * level) + Mathf.FloorToInt(this.statSettingData.Attack * (this.statSettingData.Attack_G_Per * 0.01f) * level);
}
public int getParameterDefense_ByLevel ( int level )
{
// Uses the same formula as HP, with the defence base and growth fields.
level--;
return this.statSettingData.Defence + Mathf.FloorToInt(this.statSettingData.Defence_G_Con * level) + Mathf.FloorToInt(this.statSettingData.Defence * (this.statSettingData.Defence_G_Per * 0.01f) * level);
}
/// <summary>
/// Appends to the caller's lists every object and sound that the once-effects of all actions need.
/// It does this by resolving each non-empty Efx_Once slot through findPreloadObj.
/// </summary>
public void getPreload ( ref List<GameObject> preObj, ref List<AudioClip> preSfx )
{
for (int i = 0; i < this.allActionData.Count; i++) {
// Four slots: Efx_Once has four entries whether it comes from the ActionData constructor or from
// string2rawEfx.
for (int i2 = 0; i2 < 4; i2++) {
this.findPreloadObj(this.allActionData[i].Efx_Once[i2], ref preObj, ref preSfx);
}
}
}
/// <summary>
/// Loads one effect asset from this monster's bundle and lets it add its own dependencies to the
/// lists. Empty paths are skipped.
/// </summary>
private void findPreloadObj ( string path, ref List<GameObject> preload, ref List<AudioClip> preSfx )
{
if (path != string.Empty) {
// Only the file name is kept, because assetLoad rebuilds the full path inside the monster's own
// folder. For example, "fx/a" becomes "a".
path = Path.GetFileName(path);
try {
// Names starting with "sysEfx" are SkillSystem .asset files that preload themselves. Any other
// name is a .prefab whose SkillControl component does the preloading.
if (path.StartsWith("sysEfx")) {
SkillSystem _sklObject = assetLoad<SkillSystem>(this.monID, path, ".asset");
_sklObject.preload(ref preload, ref preSfx);
} else {
GameObject obj = assetLoad<GameObject>(this.monID, path, ".prefab");
obj.GetComponent<SkillControl>().preLoadEfx(ref preload);
}
}
catch (Exception _e) {
Debug.Log("try Preload @" + path);
Debug.LogException(_e);
// Logs the path first and then rethrows, so the failing asset is named in the log and the caller
// still sees the error.
throw ;
}
}
return;
}
/// <summary>
/// Linear search for the first action with this key. Returns string.Empty when none matches.
/// </summary>
public string getActionName ( string key )
{
ActionData act = this.allActionData.Find(delegate (ActionData item) {
return item.actionKey == key;
} );
if (act != null) {
return act.name;
}
return string.Empty;
}
/// <summary>
/// Linear search for the first action with this key. Returns false when none matches.
/// </summary>
public bool getActionFatal ( string key )
{
ActionData act = this.allActionData.Find(delegate (ActionData item) {
return item.actionKey == key;
} );
if (act != null) {
return act.FatalAtk;
}
return false;
}
public void createFromHash ( Hashtable rawData )
{
// JSON numbers are boxed doubles, and a boxed double can only be unboxed as double. That is why
// every numeric read casts to double first and then converts.
this.monID = (int) ((double) rawData["monid"]);
this.accessId = this.monID;
if (rawData != null) {
// The list is reset here because getActionDataFromHash appends to it rather than replacing it.
this.allActionData = new List<ActionData>();
this.getActionDataFromHash(rawData["action"] as Hashtable);
Hashtable allcondition = rawData["conditionlist"] as Hashtable;
this.allConditionData = new List<AICondition.Condition_Class>();
foreach (DictionaryEntry item in allcondition) {
// Each key of "conditionlist" becomes the condition's name, which is the string getAICondition
// matches against.
this.allConditionData.Add(new AICondition.Condition_Class(item.Key.ToString(), item.Value as Hashtable));
}
this.allConditionData.ForEach(delegate (AICondition.Condition_Class con) {
// Parameter arrays are forced to exactly four entries. Shorter ones are padded with defaults and
// longer ones truncated, so code indexing 0 to 3 stays in range.
Array.Resize(ref con.IF.Parameter, 4);
ExMethode.ForEach_(con.DO.Result, delegate (AICondition.Result_Class r) {
Array.Resize(ref r.Parameter, 4);
return;
} );
return;
} );
this.getBehavDataFromHash(rawData["behave"] as Hashtable);
}
return;
}
/// <summary>
/// Decodes each entry of the action table into an ActionData, passing the id that
/// convertMonsterKeyToId derives from the entry's key, then sorts the whole list.
/// </summary>
public void getActionDataFromHash ( Hashtable data )
{
foreach (DictionaryEntry item in data) {
ActionData tempdata = new ActionData();
int actkeyID = Action.convertMonsterKeyToId(item.Key.ToString());
tempdata.decodeHash(item.Value as Hashtable, this.monID, actkeyID);
this.allActionData.Add(tempdata);
}
// actionKey is zero-padded, for example "000042_03", so sorting the strings also orders the
// actions by action id.
this.allActionData = (from act in this.allActionData orderby act.actionKey select act).ToList();
return;
}
/// <summary>
/// Routes the behaviour table: "base" goes to Behav_Base, each difficulty key goes to its
/// Behav_Diff slot, and "&lt;difficulty&gt;#&lt;id&gt;" keys become that difficulty's modes.
/// </summary>
private void getBehavDataFromHash ( Hashtable BehaveData )
{
Hashtable[] subbehavDiff = new Hashtable[] { new Hashtable(), new Hashtable(), new Hashtable(), new Hashtable() };
foreach (DictionaryEntry item in BehaveData) {
// "hard#2" lands in subbehavDiff[1] under "2". Only the segment after the first '#' is kept, and
// two keys reducing to the same id make Hashtable.Add throw.
if (item.Key.ToString().StartsWith("normal#")) {
subbehavDiff[0].Add(item.Key.ToString().Split('#')[1], item.Value);
} else if (item.Key.ToString().StartsWith("hard#")) {
subbehavDiff[1].Add(item.Key.ToString().Split('#')[1], item.Value);
} else if (item.Key.ToString().StartsWith("challenge#")) {
subbehavDiff[2].Add(item.Key.ToString().Split('#')[1], item.Value);
} else {
// Keys without one of the four prefixes, such as "base" and "normal", are handled by the checks
// below.
if (!item.Key.ToString().StartsWith("extreme#")) {
continue;
}
subbehavDiff[3].Add(item.Key.ToString().Split('#')[1], item.Value);
}
}
if (BehaveData.ContainsKey("base")) {
this.decodeBehaveBase(BehaveData["base"] as Hashtable);
}
if (BehaveData.ContainsKey("normal")) {
// decodeBehaveDiff must run before decodeBehaveDiffMode: it replaces Behav_Diff[diff] with a new
// object, which would drop any modes already added. Modes of a difficulty whose main key is
// missing are ignored.
this.decodeBehaveDiff(0, BehaveData["normal"] as Hashtable);
this.decodeBehaveDiffMode(0, subbehavDiff[0]);
}
if (BehaveData.ContainsKey("hard")) {
this.decodeBehaveDiff(1, BehaveData["hard"] as Hashtable);
this.decodeBehaveDiffMode(1, subbehavDiff[1]);
}
if (BehaveData.ContainsKey("challenge")) {
this.decodeBehaveDiff(2, BehaveData["challenge"] as Hashtable);
this.decodeBehaveDiffMode(2, subbehavDiff[2]);
}
if (BehaveData.ContainsKey("extreme")) {
this.decodeBehaveDiff(3, BehaveData["extreme"] as Hashtable);
this.decodeBehaveDiffMode(3, subbehavDiff[3]);
}
return;
}
/// <summary>
/// Builds a new MonBehavier_Base from the "base" table and stores it in Behav_Base. Any key that is
/// absent keeps the constructor default.
/// </summary>
private void decodeBehaveBase ( Hashtable BehaveData_Base )
{
MonBehavier_Base newEditBehave_Base = new MonBehavier_Base();
// Read first because it chooses between the mobile and the static branch. When the key is absent
// the value stays false, the constructor default.
editData(BehaveData_Base, "staticmonster", delegate (Hashtable data, string key) {
// Flags here are true only when the number is exactly 1, so 0 or 2 both give false.
newEditBehave_Base.staticMonster = (double) data[key] == 1;
return;
} );
if (!newEditBehave_Base.staticMonster) {
newEditBehave_Base.staticMonsterFaceCenter = true;
newEditBehave_Base.aiStates = Monster.AIStartStates.Patrol;
ExMethode.ContainKeyDo(BehaveData_Base, "runawaymonster", delegate (Hashtable data, string key) {
int runaway = (int) ((double) data[key]);
// Any non-zero runaway value maps to state 1, and 0 maps to state 0.
newEditBehave_Base.aiStates = (Monster.AIStartStates) ((runaway == 0)? 0 : 1);
return;
} );
// Read after "runawaymonster", so when both keys are present this one decides aiStates.
ExMethode.ContainKeyDo(BehaveData_Base, "aistates", delegate (Hashtable data, string key) {
newEditBehave_Base.aiStates = (Monster.AIStartStates) ((int) ((double) data[key]));
return;
} );
editData(BehaveData_Base, "moveable", delegate (Hashtable data, string key) {
newEditBehave_Base.moveable = (double) data[key] == 1;
return;
} );
editData(BehaveData_Base, "movemaxable", delegate (Hashtable data, string key) {
newEditBehave_Base.movemaxable = (double) data[key] == 1;
return;
} );
editData(BehaveData_Base, "jumpable", delegate (Hashtable data, string key) {
newEditBehave_Base.jumpable = (double) data[key] == 1;
return;
} );
editData(BehaveData_Base, "flyable", delegate (Hashtable data, string key) {
newEditBehave_Base.flyable = (double) data[key] == 1;
return;
} );
editData(BehaveData_Base, "atkable", delegate (Hashtable data, string key) {
newEditBehave_Base.atkable = (double) data[key] == 1;
return;
} );
editData(BehaveData_Base, "movespeed", delegate (Hashtable data, string key) {
// Stored values are in thousandths; for example, 2500 becomes 2.5.
newEditBehave_Base.movespeed = (float) (double) data[key] * 0.001f;
return;
} );
editData(BehaveData_Base, "movespeedmax", delegate (Hashtable data, string key) {
newEditBehave_Base.movespeedmax = (float) (double) data[key] * 0.001f;
return;
} );
editData(BehaveData_Base, "flyhigh", delegate (Hashtable data, string key) {
newEditBehave_Base.flyhigh = (float) (double) data[key] * 0.001f;
return;
} );
editData(BehaveData_Base, "takeoffspeed", delegate (Hashtable data, string key) {
newEditBehave_Base.takeoffspeed = (float) (double) data[key] * 0.001f;
return;
} );
} else {
// A static monster only reads "facecenter". It cannot move, jump or fly, can always attack, and
// all its speeds are 0.
editData(BehaveData_Base, "facecenter", delegate (Hashtable data, string key) {
newEditBehave_Base.staticMonsterFaceCenter = (double) data[key] == 1;
return;
} );
newEditBehave_Base.aiStates = Monster.AIStartStates.Patrol;
newEditBehave_Base.moveable = false;
newEditBehave_Base.movemaxable = false;
newEditBehave_Base.jumpable = false;
newEditBehave_Base.flyable = false;
newEditBehave_Base.atkable = true;
newEditBehave_Base.movespeed = 0f;
newEditBehave_Base.movespeedmax = 0f;
newEditBehave_Base.flyhigh = 0f;
newEditBehave_Base.takeoffspeed = 0f;
}
editData(BehaveData_Base, "detectrange", delegate (Hashtable data, string key) {
newEditBehave_Base.detectrange = (float) (double) data[key] * 0.001f;
return;
} );
editData(BehaveData_Base, "maxatkrange", delegate (Hashtable data, string key) {
newEditBehave_Base.maxatkrange = (float) (double) data[key] * 0.001f;
return;
} );
// The hurt reaction is overridden only when both bounds are present. A single bound is ignored and
// the defaults apply.
if (BehaveData_Base.ContainsKey("hurtreactmin") && BehaveData_Base.ContainsKey("hurtreactmax")) {
newEditBehave_Base.overideHurtReaction = true;
newEditBehave_Base.HurtReactMin = (float) (double) BehaveData_Base["hurtreactmin"] * 0.001f;
newEditBehave_Base.HurtReactMax = (float) (double) BehaveData_Base["hurtreactmax"] * 0.001f;
} else {
newEditBehave_Base.overideHurtReaction = false;
newEditBehave_Base.HurtReactMin = 0.3f;
newEditBehave_Base.HurtReactMax = 0.5f;
}
// The object is assigned only after it is fully built.
this.Behav_Base = newEditBehave_Base;
return;
}
/// <summary>
/// Replaces Behav_Diff[diff] with the condition names and action settings of one difficulty table.
/// Both the "condition" and the "action" entries must be present.
/// </summary>
private void decodeBehaveDiff ( int diff, Hashtable BehaveData_Diff )
{
MonBehavier_Difficult newBehaveDiff = new MonBehavier_Difficult();
ArrayList conditions = BehaveData_Diff["condition"] as ArrayList;
for (int i = 0; i < conditions.Count; i++) {
newBehaveDiff.conditionList.Add(conditions[i].ToString());
}
foreach (DictionaryEntry item in (BehaveData_Diff["action"] as Hashtable)) {
ArrayList values = item.Value as ArrayList;
// Example: [50, 2500, 300] gives chance 50, cooldown 2.5, delay 0.3 and interval 0, and logs a
// warning. [50, 2500, 300, 4000] adds interval 4.
if (values.Count == 3) {
newBehaveDiff.actionList.Add(new MonBehavier_Difficult.Behave_Action_List(item.Key.ToString(), (int) ((double) values[0]), (float) ((double) values[1] / 1000d), (float) ((double) values[2] / 1000d)));
Debug.LogWarning("read Old jason format");
} else if (values.Count == 4) {
// Entries of any other length are skipped.
newBehaveDiff.actionList.Add(new MonBehavier_Difficult.Behave_Action_List(item.Key.ToString(), (int) ((double) values[0]), (float) ((double) values[1] / 1000d), (float) ((double) values[2] / 1000d), (float) ((double) values[3] / 1000d)));
}
}
this.Behav_Diff[diff] = newBehaveDiff;
return;
}
/// <summary>
/// Appends one MonBehavier_Difficult_Mode to Behav_Diff[diff] for each
/// "&lt;difficulty&gt;#&lt;id&gt;" table.
/// </summary>
private void decodeBehaveDiffMode ( int diff, Hashtable BehaveData_mode )
{
foreach (DictionaryEntry item in BehaveData_mode) {
Hashtable modeData = item.Value as Hashtable;
MonBehavier_Difficult_Mode newMode = new MonBehavier_Difficult_Mode();
ArrayList conditions = modeData["condition"] as ArrayList;
for (int i = 0; i < conditions.Count; i++) {
newMode.conditionList.Add(conditions[i].ToString());
}
foreach (DictionaryEntry act in (modeData["action"] as Hashtable)) {
ArrayList values = act.Value as ArrayList;
// Unlike decodeBehaveDiff, every mode action must hold four values, because index 3 is always
// read.
newMode.actionList.Add(new MonBehavier_Difficult.Behave_Action_List(act.Key.ToString(), (int) ((double) values[0]), (float) ((double) values[1] / 1000d), (float) ((double) values[2] / 1000d), (float) ((double) values[3] / 1000d)));
}
// The mode id is the text after '#'; a non-numeric key makes Convert.ToInt32 throw
// FormatException.
newMode.id = Convert.ToInt32(item.Key.ToString());
this.Behav_Diff[diff].mode.Add(newMode);
}
return;
}
/// <summary>
/// Runs the setter only when the key exists, so absent keys leave the current value untouched.
/// </summary>
private static void editData ( Hashtable data, string key, Action<Hashtable, string> m )
{
if (data.ContainsKey(key)) {
m(data, key);
}
return;
}
/// <summary>
/// Splits a comma list into exactly four slots. For example, "a,b" gives ["a","b","",""], and items
/// after the fourth are dropped.
/// </summary>
private static string[] string2rawEfx ( string efx )
{
string[] preEfx = efx.ToString().Split(',');
Debug.Log(efx);
string[] res = new string[] { string.Empty, string.Empty, string.Empty, string.Empty };
for (int i = 0; i < 4; i++) {
if (preEfx.Length > i) {
res[i] = preEfx[i];
}
}
return res;
}
/// <summary>
/// Missing or empty slots are true and "0" is true; anything else is false. For example, "0,1,,x"
/// gives [true,false,true,false].
/// </summary>
private static bool[] string2rawEfx_TrigAt ( string efx )
{
string[] preEfx = efx.ToString().Split(',');
bool[] res = new bool[] { true, true, true, true };
for (int i = 0; i < 4; i++) {
if (preEfx.Length > i && preEfx[i] != string.Empty) {
res[i] = preEfx[i] == "0";
}
}
return res;
}
/// <summary>
/// "1" maps to true and anything else to false, padded with false up to four. A longer list keeps
/// every entry, so "1,0,1,1,1" gives five values.
/// </summary>
private static bool[] getEfxArray_bool ( string data )
{
string[] getData = data.Split(',');
List<bool> res = new List<bool>();
for (int i = 0; i < getData.Length; i++) {
res.Add(getData[i] == "1");
}
for (int n = getData.Length; n < 4; n++) {
res.Add(false);
}
return res.ToArray();
}
/// <summary>
/// Looks the record up through the base class's generic accessor by id.
/// </summary>
public static DataBaseMonster AccessData ( int id )
{
return DataBase.AccessData<DataBaseMonster>(id);
}
/// <summary>
/// For MonId 42, name "abc" and ".asset", this loads bundle "asb_mon000042.unity3d" with asset name
/// "abc" and path "Assets/Bundles/Monsters/Mon000042/abc.asset". The asset name is lowercased, but
/// the path keeps the original case.
/// </summary>
public static T assetLoad<T> ( int MonId, string assetName, string extension )
{
string fileName = string.Format("asb_mon{0:000000}.unity3d", MonId);
string assetPath = string.Format("Assets/Bundles/Monsters/Mon{0:000000}/{1}{2}", MonId, assetName, extension);
return DataManager.assetLoad<T> (fileName, assetName.ToLower(), assetPath);
}


// Nested Types
public enum DifficultLevel
{
/// <summary>
/// The order matches the Behav_Diff indices 0 to 3.
/// </summary>
Normal,
Hard,
Challenge,
Extreme
}
/// <summary>
/// One monster action: animation, sound, effect slots, movement options, reaction and combos, plus
/// runtime fields. The runtime fields are Chance, CoolDown, Delay and LastTimeUse, which
/// GetMonAtkData sets per difficulty on a clone.
/// </summary>
[System.Serializable]
public class ActionData
{
// Fields
[FieldAttribute(true)]
public string actionKey;
[FieldAttribute(true)]
public int monID;
[FieldAttribute(FieldAttribute.drawTypes.custom)]
public int actionID;
public string name;
[FieldAttribute(FieldAttribute.drawTypes.findAnimation, customLabel="Base", customHeader="Animation")]
public string animation;
[FieldAttribute(FieldAttribute.drawTypes.findAnimation, customLabel="End")]
public string animation_end;
[FieldAttribute(FieldAttribute.drawTypes.findAnimation, customLabel="On Landing")]
public string animation_land;
[FieldAttribute(FieldAttribute.drawTypes.normal, customLabel="SFX", customHeader="Sound")]
public string sfx;
[FieldAttribute(FieldAttribute.drawTypes.normal, customLabel="SFX Delay")]
public float sfx_delay;
[FieldAttribute(FieldAttribute.drawTypes.normal, customLabel="Voice")]
public string voice;
[FieldAttribute(FieldAttribute.drawTypes.normal, customLabel="Voice Delay")]
public float voice_delay;
[FieldAttribute(FieldAttribute.drawTypes.normal, customLabel="Override Damage Sfx")]
public bool OverrideDmgSfx;
/// <summary>
/// Four effect slots, where an empty string means no effect. Entries hold file names only, with
/// directories stripped in decodeHash.
/// </summary>
[FieldAttribute(FieldAttribute.drawTypes.custom)]
public string[] Efx_Once;
public bool[] Efx_Once_At;
public string[] Efx_Trigger;
public string[] Efx_Landing;
/// <summary>
/// -1 marks an empty damage-effect slot, as haveEfx_Dmg checks.
/// </summary>
public int[] Efx_Damage;
[FieldAttribute(FieldAttribute.drawTypes.normal, customLabel="Hit Cap(PerTarget)", customHeader="Action Parameter")]
public int State_MulHitPerTarget;
[FieldAttribute(FieldAttribute.drawTypes.slider, customLabel="Action Move Speed", f_min=0f, f_max=50f)]
public float State_Speed;
[FieldAttribute(true)]
public float State_Delay;
[FieldAttribute(FieldAttribute.drawTypes.slider, customLabel="Min Range Use", f_min=0f, f_max=20f)]
public float State_minrange;
[FieldAttribute(FieldAttribute.drawTypes.slider, customLabel="Max Range Use", f_min=0f, f_max=20f)]
public float State_maxrange;
[FieldAttribute(customHeader="Option")]
public bool Option_Obstruct;
public bool Option_Landing;
public bool Option_ForceEndObst;
public bool Option_JumpAtk;
public bool Option_ForcePlayPreAtk;
public bool Option_UnStopAble;
public bool FatalAtk;
[FieldAttribute(FieldAttribute.drawTypes.normal, customLabel="Recaction Event", customHeader="Reaction")]
public Action.reactionEvent Reaction_Event;
[FieldAttribute(FieldAttribute.drawTypes.normal, customLabel="Side", dynamicDisable="Reaction_Event")]
public Action.reactionSide Reaction_Side;
[FieldAttribute(FieldAttribute.drawTypes.normal, customLabel="Type", dynamicDisable="Reaction_Event")]
public Action.reactionType Reaction_Type;
[FieldAttribute(FieldAttribute.drawTypes.normal, customLabel="React On Hit", dynamicDisable="Reaction_Event")]
public int Reaction_OnHit;
[FieldAttribute(FieldAttribute.drawTypes.normal, customLabel="Animation", dynamicDisable="Reaction_Event")]
public string Reaction_Animation;
[FieldAttribute(FieldAttribute.drawTypes.normal, customLabel="Reaction Animation MoveSpeed", dynamicDisable="Reaction_Event")]
public float Reaction_Speed;
public string[] Reaction_Efx;
[FieldAttribute(FieldAttribute.drawTypes.normal, customLabel="Action Custom Ev Enable", customHeader="Event")]
public bool Event_Eneble;
[FieldAttribute(FieldAttribute.drawTypes.normal, customLabel="Ev Name", dynamicDisable="Event_Eneble")]
public string Event_EventName;
[FieldAttribute(FieldAttribute.drawTypes.custom, customLabel="ComboData")]
public ComboData[] combo;
/// <summary>
/// Defaults to 100.
/// </summary>
public float stat_DmgMultiply;
[FieldAttribute(true)]
public int Chance;
[FieldAttribute(true)]
public float Delay;
[FieldAttribute(true)]
public float CoolDown;
[FieldAttribute(true)]
public float LastTimeUse;
[FieldAttribute(true)]
public bool haveInterval;
[FieldAttribute(true)]
public IntervalX Interval;
[FieldAttribute(true)]
public int DoHitCount;
[FieldAttribute(true)]
public float DoHitLastime;

// Methods
public ActionData ( ) {
// Effect arrays start with four empty slots so index 0 to 3 reads work before any data is decoded.
this.Efx_Once = new string[] { string.Empty, string.Empty, string.Empty, string.Empty };
this.Efx_Once_At = new bool[] { true, true, true, true };
this.Efx_Trigger = new string[] { string.Empty, string.Empty, string.Empty, string.Empty };
this.Efx_Landing = new string[] { string.Empty, string.Empty, string.Empty, string.Empty };
this.Efx_Damage = new int[] { -1, -1, -1, -1 };
this.State_MulHitPerTarget = 10;
this.State_Speed = 1f;
this.State_Delay = 1f;
this.State_maxrange = 3f;
this.Option_Obstruct = true;
this.Option_Landing = true;
this.Reaction_Animation = string.Empty;
this.Reaction_Speed = 1f;
this.Reaction_Efx = new string[] { string.Empty, string.Empty, string.Empty, string.Empty };
this.Event_EventName = string.Empty;
this.stat_DmgMultiply = 100f;
}
/// <summary>
/// Negates the first four Efx_Once_At entries, so Efx_Once_At must hold at least four.
/// </summary>
public bool[] Efx_Once_At_Rev { get {
return new bool[] { !this.Efx_Once_At[0], !this.Efx_Once_At[1], !this.Efx_Once_At[2], !this.Efx_Once_At[3] };
}}
/// <summary>
/// True when any damage slot differs from the -1 empty marker.
/// </summary>
public bool haveEfx_Dmg { get {
for (int i = 0; i < this.Efx_Damage.Length; i++) {
if (this.Efx_Damage[i] != -1) {
return true;
}
}
return false;
}}
public bool haveEfx_once { get {
for (int i = 0; i < this.Efx_Once.Length; i++) {
if (this.Efx_Once[i] != string.Empty) {
return true;
}
}
return false;
}}
public bool haveEfx_trig { get {
for (int i = 0; i < this.Efx_Trigger.Length; i++) {
if (this.Efx_Trigger[i] != string.Empty) {
return true;
}
}
return false;
}}
public bool haveAnim_End { get {
return this.animation_end != string.Empty;
}}
public bool haveEvent { get {
return this.Event_Eneble;
}}
public bool haveAnim_Land { get {
return this.animation_land != string.Empty;
}}
public bool haveSfx { get {
return this.sfx != string.Empty;
}}
public bool haveVoice { get {
return this.voice != string.Empty;
}}
/// <summary>
/// True for any positive hit cap; the constructor default of 10 makes this true.
/// </summary>
public bool isMultiHit { get {
return this.State_MulHitPerTarget > 0;
}}
public bool haveReact { get {
return this.Reaction_Type != Action.reactionType.None;
}}
public bool HaveChance { get {
return this.Chance > 0;
}}
/// <summary>
/// Fills this action from its Hashtable and builds actionKey from the two ids. Keys absent from the
/// table keep the constructor defaults.
/// </summary>
public void decodeHash ( Hashtable subActionData, int monID, int actionID )
{
this.monID = monID;
this.actionID = actionID;
// monID 42 and actionID 3 give "000042_03". An action id of 100 or more prints three digits.
this.actionKey = string.Format("{0:000000}_{1:00}", monID, actionID);
DataBaseMonster.editData(subActionData, "name", delegate (Hashtable data, string key) {
this.name = data[key].ToString();
return;
} );
DataBaseMonster.editData(subActionData, "anim", delegate (Hashtable data, string key) {
this.animation = data[key].ToString();
return;
} );
DataBaseMonster.editData(subActionData, "anim_end", delegate (Hashtable data, string key) {
this.animation_end = data[key].ToString();
return;
} );
DataBaseMonster.editData(subActionData, "anim_land", delegate (Hashtable data, string key) {
this.animation_land = data[key].ToString();
return;
} );
DataBaseMonster.editData(subActionData, "sfx", delegate (Hashtable data, string key) {
this.sfx = data[key].ToString();
return;
} );
DataBaseMonster.editData(subActionData, "voi", delegate (Hashtable data, string key) {
this.voice = data[key].ToString();
return;
} );
DataBaseMonster.editData(subActionData, "sfxdt", delegate (Hashtable data, string key) {
this.sfx_delay = (float) (double) data[key] * 0.001f;
return;
} );
DataBaseMonster.editData(subActionData, "voidt", delegate (Hashtable data, string key) {
this.voice_delay = (float) (double) data[key] * 0.001f;
return;
} );
DataBaseMonster.editData(subActionData, "odsfx", delegate (Hashtable data, string key) {
// This value is unboxed as bool, unlike the numeric flags, which are doubles compared to 1.
this.OverrideDmgSfx = (bool) data[key];
return;
} );
DataBaseMonster.editData(subActionData, "efx_once", delegate (Hashtable data, string key) {
this.Efx_Once = DataBaseMonster.string2rawEfx(data[key].ToString());
return;
} );
DataBaseMonster.editData(subActionData, "efx_once_at", delegate (Hashtable data, string key) {
this.Efx_Once_At = DataBaseMonster.getEfxArray_bool(data[key].ToString());
return;
} );
DataBaseMonster.editData(subActionData, "efx_trig", delegate (Hashtable data, string key) {
this.Efx_Trigger = DataBaseMonster.string2rawEfx(data[key].ToString());
return;
} );
// Runs after the once and trigger effects are set but before the landing effects, so only those
// two arrays lose their directories.
for (int i = 0; i < 4; i++) {
this.Efx_Once[i] = Path.GetFileName(this.Efx_Once[i]);
this.Efx_Trigger[i] = Path.GetFileName(this.Efx_Trigger[i]);
}
DataBaseMonster.editData(subActionData, "efx_land", delegate (Hashtable data, string key) {
this.Efx_Landing = DataBaseMonster.string2rawEfx(data[key].ToString());
return;
} );
DataBaseMonster.editData(subActionData, "efx_dmg", delegate (Hashtable data, string key) {
this.Efx_Damage = ExMethode.ToInt32_(DataBaseMonster.string2rawEfx(data[key].ToString()));
return;
} );
DataBaseMonster.editData(subActionData, "hitcount", delegate (Hashtable data, string key) {
this.State_MulHitPerTarget = (int) ((double) data[key]);
return;
} );
DataBaseMonster.editData(subActionData, "movespeed", delegate (Hashtable data, string key) {
this.State_Speed = (float) (double) data[key] * 0.001f;
return;
} );
DataBaseMonster.editData(subActionData, "minrange", delegate (Hashtable data, string key) {
this.State_minrange = (float) (double) data[key] * 0.001f;
return;
} );
DataBaseMonster.editData(subActionData, "maxrange", delegate (Hashtable data, string key) {
this.State_maxrange = (float) (double) data[key] * 0.001f;
return;
} );
DataBaseMonster.editData(subActionData, "ispassthrough", delegate (Hashtable data, string key) {
// The flag is inverted: 0 means the action is obstructed, and any other value means it passes
// through.
this.Option_Obstruct = (double) data[key] == 0;
return;
} );
DataBaseMonster.editData(subActionData, "stop_at_landing", delegate (Hashtable data, string key) {
this.Option_Landing = (double) data[key] == 1;
return;
} );
DataBaseMonster.editData(subActionData, "stop_at_obst", delegate (Hashtable data, string key) {
this.Option_ForceEndObst = (double) data[key] == 1;
return;
} );
DataBaseMonster.editData(subActionData, "jumpatk", delegate (Hashtable data, string key) {
this.Option_JumpAtk = (double) data[key] == 1;
return;
} );
DataBaseMonster.editData(subActionData, "force_preatk", delegate (Hashtable data, string key) {
this.Option_ForcePlayPreAtk = (double) data[key] == 1;
return;
} );
DataBaseMonster.editData(subActionData, "unstopable", delegate (Hashtable data, string key) {
this.Option_UnStopAble = (double) data[key] == 1;
return;
} );
// Reaction settings live in a nested table. Without it, the reaction fields keep their defaults.
if (subActionData.ContainsKey("reaction")) {
Hashtable rData = subActionData["reaction"] as Hashtable;
DataBaseMonster.editData(rData, "event", delegate (Hashtable data, string key) {
this.Reaction_Event = (Action.reactionEvent) ((int) ((double) data[key]));
return;
} );
DataBaseMonster.editData(rData, "side", delegate (Hashtable data, string key) {
this.Reaction_Side = (Action.reactionSide) ((int) ((double) data[key]));
return;
} );
DataBaseMonster.editData(rData, "type", delegate (Hashtable data, string key) {
this.Reaction_Type = (Action.reactionType) ((int) ((double) data[key]));
return;
} );
DataBaseMonster.editData(rData, "activeat", delegate (Hashtable data, string key) {
this.Reaction_OnHit = (int) ((double) data[key]);
return;
} );
DataBaseMonster.editData(rData, "anim", delegate (Hashtable data, string key) {
this.Reaction_Animation = data[key].ToString();
return;
} );
DataBaseMonster.editData(rData, "speed", delegate (Hashtable data, string key) {
this.Reaction_Speed = (float) (double) data[key] * 0.001f;
return;
} );
}
// The presence of the key alone turns the event on.
DataBaseMonster.editData(subActionData, "event", delegate (Hashtable data, string key) {
this.Event_Eneble = true;
this.Event_EventName = data[key].ToString();
return;
} );
// Each combo string is paired by index with "combochance", so "combochance" needs at least as many
// entries. The pair is joined with '#' and sorted as text, which groups the combos by their
// leading type digit.
List<string> combolist = new List<string>();
if (subActionData.ContainsKey("combo")) {
ArrayList ComboActData = subActionData["combo"] as ArrayList;
ArrayList Comchance = subActionData["combochance"] as ArrayList;
for (int j = 0; j < ComboActData.Count; j++) {
combolist.Add(ComboActData[j].ToString() + "#" + Comchance[j].ToString());
}
combolist.Sort();
this.combo = new ComboData[ComboActData.Count];
for (int k = 0; k < combolist.Count; k++) {
string[] getData = combolist[k].Split('#');
this.combo[k] = new ComboData();
// Example: combo "0#000042_05#1" with chance 30 becomes four parts, giving Normal type, ActionID
// "000042_05", ForceCombo true and chance 30. Combo "1#000042_02" with chance 50 has three parts,
// giving Reaction type with chance 50 and ForceCombo false.
if (getData.Length > 3) {
this.combo[k].ActionID = getData[1];
this.combo[k].chance = Convert.ToInt32(getData[3]);
this.combo[k].Type = (getData[0] == "0")? Action.comboType.Normal : Action.comboType.Reaction;
this.combo[k].ForceCombo = Convert.ToInt32(getData[2]) == 1;
} else {
this.combo[k].ActionID = getData[1];
this.combo[k].chance = Convert.ToInt32(getData[2]);
this.combo[k].Type = (getData[0] == "0")? Action.comboType.Normal : Action.comboType.Reaction;
}
}
}
}
/// <summary>
/// MemberwiseClone copies fields shallowly, so the arrays and Interval are still shared with the
/// source. Only the combo entries are copied into new ComboData objects.
/// </summary>
public ActionData GetDataClone ( )
{
ActionData dat = this.MemberwiseClone() as ActionData;
if (this.combo != null) {
dat.combo = new ComboData[this.combo.Length];
for (int i = 0; i < this.combo.Length; i++) {
dat.combo[i] = new ComboData();
dat.combo[i].ActionID = this.combo[i].ActionID;
dat.combo[i].Type = this.combo[i].Type;
dat.combo[i].chance = this.combo[i].chance;
dat.combo[i].ForceCombo = this.combo[i].ForceCombo;
}
}
return dat;
}
public bool HaveCoolDown { get {
return this.CoolDown > 0f;
}}
/// <summary>
/// Writes only when the value changes.
/// </summary>
public float LastTimeUse_ { get {
return this.LastTimeUse;
} set {
if (value != this.LastTimeUse) {
this.LastTimeUse = value;
}
}}
/// <summary>
/// Overwrites the delay and the cooldown; LastTimeUse is left unchanged.
/// </summary>
public void addDelayCoolDown ( float Delay, float CoolDown )
{
this.Delay = Delay;
this.CoolDown = CoolDown;
return;
}
/// <summary>
/// True when at least one combo exists; a null combo array counts as none.
/// </summary>
public bool CheckChain ( )
{
if (this.combo != null && this.combo.Length > 0) {
return true;
}
return false;
}
/// <summary>
/// True when any combo has the given type, compared as int against Action.comboType.
/// </summary>
public bool CheckChain ( int type )
{
if (this.CheckChain()) {
for (int i = 0; i < this.combo.Length; i++) {
if ((int) this.combo[i].Type == type) {
return true;
}
}
}
return false;
}
/// <summary>
/// combo must not be null here.
/// </summary>
public int checkNumberOfCombo ( )
{
return this.combo.Length;
}
/// <summary>
/// Compares squared distances so no square root is needed, and a rangeSqr of 0 or less always
/// passes. With min 1 and max 3, rangeSqr 10 exceeds 9 and fails, while 4 passes.
/// </summary>
public bool CheckRange ( float rangeSqr )
{
if (rangeSqr > 0 && (rangeSqr < (this.State_minrange * this.State_minrange) || rangeSqr > (this.State_maxrange * this.State_maxrange))) {
return false;
}
return true;
}
/// <summary>
/// With LastTimeUse 10 and CoolDown 2.5, t 12 fails and t 12.5 passes. An action with no cooldown
/// always passes.
/// </summary>
public bool CheckCoolDown ( float t )
{
if (this.HaveCoolDown && t < this.LastTimeUse + this.CoolDown) {
return false;
}
return true;
}
/// <summary>
/// Picks the next combo action key by weighted chance. It only considers combos of the given type
/// whose target is off cooldown and, unless ForceCombo is set, within range. Returns string.Empty
/// when there is no combo.
/// </summary>
public string RandomNextAtk ( Dictionary<string, ActionData> monatk, int type, float rangeSqr )
{
string key = string.Empty;
if (this.CheckChain()) {
Dictionary<string, int> tempCombo = new Dictionary<string, int>();
float maxChance = 0f;
ExMethode.ForEach_(this.combo, delegate (ComboData c) {
// monatk must contain every combo ActionID, or the indexer throws KeyNotFoundException.
if ((int) c.Type == type && monatk[c.ActionID].CheckCoolDown(Time.time)) {
if (c.ForceCombo || monatk[c.ActionID].CheckRange(rangeSqr)) {
// Dictionary.Add throws if two eligible combos share an ActionID.
tempCombo.Add(c.ActionID, c.chance);
maxChance += c.chance;
}
}
return;
} );
// Example: eligible chances of 30 and 70 give a total of 100; a roll of 45 exceeds 30, drops to
// 15, and 15 ≤ 70 picks the second combo.
float randomVal = UnityEngine.Random.Range(0f, maxChance);
foreach (KeyValuePair<string, int> Param in tempCombo) {
if (randomVal <= Param.Value) {
key = Param.Key;
break;
}
randomVal -= Param.Value;
}
// This happens when no combo was eligible: the total is 0, the loop is empty and the key stays
// empty. The warning then lists every combo with its type and cooldown result.
if (key == string.Empty) {
string er = this.actionKey + " debug random [] r =" + randomVal + "\n";
foreach (KeyValuePair<string, int> Param in tempCombo) {
er = er + "key = " + Param.Key + " val = " + Param.Value + "\n";
}
er = er + "\n all key in type \n" + type;
ExMethode.ForEach_(this.combo, delegate (ComboData c) {
er = er + "\n " + c.ActionID + " " + c.Type + "== " + type + " check cd" + monatk[c.ActionID].CheckCoolDown(Time.time);
return;
} );
Debug.LogWarning(er);
}
}
return key;
}
/// <summary>
/// Only fires for the configured event, and never when Reaction_Type is None. OnHit and OnCharge
/// also need hitcount to equal Reaction_OnHit, while OnDamage fires on every call.
/// </summary>
public bool CheckReactionEvent ( Action.reactionEvent e, int hitcount )
{
if (this.Reaction_Type == Action.reactionType.None || this.Reaction_Event != e) {
return false;
}
switch (e) {
case Action.reactionEvent.OnHit:
return hitcount == this.Reaction_OnHit;
case Action.reactionEvent.OnDamage:
return true;
case Action.reactionEvent.OnCharge:
return hitcount == this.Reaction_OnHit;
}
return false;
}
// Nested Types
[System.Serializable]
public class ComboData
{
// Fields
public string ActionID;
public Action.comboType Type;
public int chance;
public bool ForceCombo;


}

}
/// <summary>
/// Monster-wide movement, AI start state, detection and hurt-reaction settings, filled by
/// decodeBehaveBase.
/// </summary>
[System.Serializable]
public class MonBehavier_Base
{
// Fields
public Monster.AIStartStates aiStates;
[FieldAttribute(FieldAttribute.drawTypes.slider, f_min=0f, f_max=10f)]
public float movespeed;
[FieldAttribute(FieldAttribute.drawTypes.slider, f_min=0f, f_max=10f)]
public float movespeedmax;
public bool moveable;
public bool jumpable;
public bool atkable;
public bool movemaxable;
public bool flyable;
[FieldAttribute(dynamicDisable="flyable")]
public float flyhigh;
[FieldAttribute(true)]
public float takeoffspeed;
public bool staticMonster;
[FieldAttribute(dynamicDisable="staticMonster")]
public bool staticMonsterFaceCenter;
public float detectrange;
public float maxatkrange;
public Vector3 cameraPos;
public Vector3 cameraRot;
[FieldAttribute(customHeader="Reactive Action After Hurt", customLabel="override Hurt Reaction")]
public bool overideHurtReaction;
[FieldAttribute(customLabel="Hurt Reaction time Min", dynamicDisable="overideHurtReaction")]
public float HurtReactMin;
[FieldAttribute(customLabel="Hurt Reaction time Max", dynamicDisable="overideHurtReaction")]
public float HurtReactMax;

// Methods
public MonBehavier_Base ( ) {
// These defaults stay in force for any key that decodeBehaveBase does not find.
this.movespeed = 2f;
this.movespeedmax = 4f;
this.moveable = true;
this.jumpable = true;
this.atkable = true;
this.movemaxable = true;
this.flyable = false;
this.staticMonster = false;
this.staticMonsterFaceCenter = true;
this.flyhigh = 0.750f;
this.takeoffspeed = 1f;
this.detectrange = 3f;
this.maxatkrange = 2f;
this.overideHurtReaction = false;
this.HurtReactMin = 0.300f;
this.HurtReactMax = 0.500f;
}
/// <summary>
/// Copies the values field by field from another instance.
/// </summary>
public MonBehavier_Base ( MonBehavier_Base old ) {
this.movespeed = old.movespeed;
this.movespeedmax = old.movespeedmax;
this.moveable = old.moveable;
this.jumpable = old.jumpable;
this.atkable = old.atkable;
this.flyable = old.flyable;
this.staticMonster = old.staticMonster;
this.staticMonsterFaceCenter = old.staticMonsterFaceCenter;
this.aiStates = old.aiStates;
this.movemaxable = old.movemaxable;
this.flyhigh = old.flyhigh;
this.takeoffspeed = old.takeoffspeed;
this.detectrange = old.detectrange;
this.maxatkrange = old.maxatkrange;
this.overideHurtReaction = old.overideHurtReaction;
this.HurtReactMin = old.HurtReactMin;
this.HurtReactMax = old.HurtReactMax;
}
/// <summary>
/// A fixed value of 3.5, the same for every monster.
/// </summary>
public float detecthighlimit { get {
return 3.5f;
}}

}
/// <summary>
/// Behaviour for one difficulty: which actions it allows with what chance and timing, which
/// condition names it uses, and its extra modes.
/// </summary>
[System.Serializable]
public class MonBehavier_Difficult
{
// Fields
public List<Behave_Action_List> actionList;
public List<string> conditionList;
public List<MonBehavier_Difficult_Mode> mode;
public bool useFatalAtk;
public float FatalInterval;
public float tempFloat;

// Methods
public MonBehavier_Difficult ( ) {
this.actionList = new List<Behave_Action_List>();
this.conditionList = new List<string>();
this.mode = new List<MonBehavier_Difficult_Mode>();
// Defaults to 20.
this.FatalInterval = 20f;
this.actionList = new List<Behave_Action_List>();
this.conditionList = new List<string>();
this.mode = new List<MonBehavier_Difficult_Mode>();
}
/// <summary>
/// Builds new lists and copies each action and mode through their own copy constructors, so the
/// copy can be edited independently of old.
/// </summary>
public MonBehavier_Difficult ( MonBehavier_Difficult old ) {
this.actionList = new List<Behave_Action_List>();
this.conditionList = new List<string>();
this.mode = new List<MonBehavier_Difficult_Mode>();
this.FatalInterval = 20f;
this.actionList = new List<Behave_Action_List>();
this.conditionList = new List<string>();
this.mode = new List<MonBehavier_Difficult_Mode>();
for (int i = 0; i < old.actionList.Count; i++) {
Behave_Action_List act = new Behave_Action_List(old.actionList[i]);
this.actionList.Add(act);
}
for (int i = 0; i < old.conditionList.Count; i++) {
this.conditionList.Add(old.conditionList[i]);
}
for (int i = 0; i < old.mode.Count; i++) {
MonBehavier_Difficult_Mode newMode = new MonBehavier_Difficult_Mode(old.mode[i]);
this.mode.Add(newMode);
}
}

/// <summary>
/// One action's settings within a difficulty, matched to ActionData by uniqeActionId in
/// GetMonAtkData.
/// </summary>
[System.Serializable]
public class Behave_Action_List
{
// Fields
public string uniqeActionId;
public int chance;
public float cooldown;
public float delay;
public float interval;

// Methods
public Behave_Action_List ( ) {
this.chance = 0;
this.cooldown = 0f;
this.delay = 0f;
this.interval = 0f;
}
public Behave_Action_List ( string nuniqeActionId, int nchance, float ncooldown, float ndelay, float ninterval ) {
this.uniqeActionId = nuniqeActionId;
this.chance = nchance;
this.cooldown = ncooldown;
this.delay = ndelay;
this.interval = ninterval;
}
/// <summary>
/// Leaves interval at 0, which GetMonAtkData treats as no interval.
/// </summary>
public Behave_Action_List ( string nuniqeActionId, int nchance, float ncooldown, float ndelay ) {
this.uniqeActionId = nuniqeActionId;
this.chance = nchance;
this.cooldown = ncooldown;
this.delay = ndelay;
this.interval = 0f;
}
public Behave_Action_List ( Behave_Action_List old ) {
this.uniqeActionId = old.uniqeActionId;
this.chance = old.chance;
this.cooldown = old.cooldown;
this.delay = old.delay;
this.interval = old.interval;
}

}

}
/// <summary>
/// An extra action and condition set for one difficulty, identified by the numeric id taken from
/// its "&lt;difficulty&gt;#&lt;id&gt;" key.
/// </summary>
[System.Serializable]
public class MonBehavier_Difficult_Mode
{
// Fields
public List<MonBehavier_Difficult.Behave_Action_List> actionList;
public List<string> conditionList;
public int id;

// Methods
public  MonBehavier_Difficult_Mode ( ) {
this.actionList = new List<MonBehavier_Difficult.Behave_Action_List>();
this.conditionList = new List<string>();
// The id defaults to 1 until it is set from data.
this.id = 1;
this.actionList = new List<MonBehavier_Difficult.Behave_Action_List>();
this.conditionList = new List<string>();
}
public  MonBehavier_Difficult_Mode ( int modeid ) {
this.actionList = new List<MonBehavier_Difficult.Behave_Action_List>();
this.conditionList = new List<string>();
this.id = 1;
this.id = modeid;
this.actionList = new List<MonBehavier_Difficult.Behave_Action_List>();
this.conditionList = new List<string>();
}
/// <summary>
/// Copies the id and the condition names, and copies each action into a new Behave_Action_List.
/// </summary>
public  MonBehavier_Difficult_Mode ( MonBehavier_Difficult_Mode old ) {
this.actionList = new List<MonBehavier_Difficult.Behave_Action_List>();
this.conditionList = new List<string>();
this.id = 1;
this.id = old.id;
for (int i = 0; i < old.actionList.Count; i++) {
MonBehavier_Difficult.Behave_Action_List act = new MonBehavier_Difficult.Behave_Action_List(old.actionList[i]);
this.actionList.Add(act);
}
for (int i = 0; i < old.conditionList.Count; i++) {
this.conditionList.Add(old.conditionList[i]);
}
}

}
/// <summary>
/// Base stats with flat and percent growth, used by the getParameter..._ByLevel methods.
/// </summary>
[System.Serializable]
public class StatSetting
{
// Fields
[FieldAttribute(false, customHeader="Hp Set")]
public int Hp;
[FieldAttribute(false, customLabel="Hp Grow")]
public float Hp_G_Con;
[FieldAttribute(false, customLabel="Hp Grow %")]
public float Hp_G_Per;
[FieldAttribute(false, customHeader="Attack Set")]
public int Attack;
[FieldAttribute(false, customLabel="Attack Grow")]
public float Attack_G_Con;
[FieldAttribute(false, customLabel="Attack Grow %")]
public float Attack_G_Per;
[FieldAttribute(false, customHeader="Defence Set")]
public int Defence;
[FieldAttribute(false, customLabel="Defence Grow")]
public float Defence_G_Con;
[FieldAttribute(false, customLabel="Defence Grow %")]
public float Defence_G_Per;
[FieldAttribute(false, customHeader="Critical Set")]
public float CriticalRate;
[FieldAttribute(false, customHeader="Resist Set", customLabel="Hurt Resist")]
public int HurtResist;
[FieldAttribute(false, customLabel="Bounce Resist")]
public int BounceResist;
[FieldAttribute(false, customLabel="Raise Resist")]
public int RaiseResist;

// Methods
public  StatSetting ( ) {
// Bases start at 1 and growth at 0, so every level returns 1 until data sets these fields.
this.Hp = 1;
this.Attack = 1;
this.Defence = 1;
}

}
/// <summary>
/// Annotates a field with draw settings: draw type, hide flag, dynamic hide and disable field
/// names, label, header and slider range. Any of these can be set as named arguments.
/// </summary>
[AttributeUsage(AttributeTargets.Field, Inherited=true, AllowMultiple=true)]
public class FieldAttribute : Attribute
{
// Fields
public drawTypes drawType;
public bool hideFlag;
public string dynamicHide;
public string dynamicDisable;
public string customLabel;
public string customHeader;
public float f_min;
public float f_max;

// Methods
public  FieldAttribute ( drawTypes draw ) {
this.dynamicHide = string.Empty;
this.dynamicDisable = string.Empty;
this.customLabel = string.Empty;
this.customHeader = string.Empty;
this.drawType = draw;
}
/// <summary>
/// Only this constructor sets hideFlag; the others leave it false.
/// </summary>
public  FieldAttribute ( bool hideFlag ) {
this.dynamicHide = string.Empty;
this.dynamicDisable = string.Empty;
this.customLabel = string.Empty;
this.customHeader = string.Empty;
this.hideFlag = hideFlag;
}
public  FieldAttribute ( ) {
this.dynamicHide = string.Empty;
this.dynamicDisable = string.Empty;
this.customLabel = string.Empty;
this.customHeader = string.Empty;
}


// Nested Types
public enum drawTypes
{
normal,
custom,
slider,
findAnimation,
findCondition,
findAction
}
}

}
