/*
 * Keeps two lists of condition rows, IF and DO, each pairing a condition or result value with
 * typed, labelled parameters. It builds a readable description of a condition by finding that
 * condition's row in IF and pairing each label with the matching integer argument.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ConditionManagement : ScriptableObject{
	[System.Serializable]
	public class conditonDraw{
		public	string							dropPath	= "";
		public	AICondition.Conditions			conVal		= AICondition.Conditions.none;
		public	AICondition.Results				resVal		= AICondition.Results.none;
		public	paramType[]						pType		= new paramType[4];
		public  string[]						pLabel		= new string[4];

		/// <summary>
		/// The parameterless constructor replaces the four-slot field arrays with three-slot ones.
		/// </summary>
		public conditonDraw(){
			dropPath				= "";
			pType					= new paramType[3];
			pLabel					= new string[3];
		}
	}
	
	public	List<conditonDraw>				IF	= new List<conditonDraw>();
	public	List<conditonDraw>				DO	= new List<conditonDraw>();
	
	public enum	paramType{
		None = -1, Int, CharType, Element, UnitState, AbnormalStat, ActionUse, conditionType
	}
	
	public string	getDescript(AICondition.Conditions c, int[] cP)
	{
		string					descript	= "";
		ConditionManagement.conditonDraw	conDraw		= IF.Find(delegate(conditonDraw data){return data.conVal == c;});
		descript					= conDraw.conVal + " ";
		// Starts at index 1, so pLabel[0] and cP[0] are skipped, and cP needs at least as many
		// entries as pLabel. For example, three labels read cP[1] and cP[2]. If c has no row in
		// IF, Find returns null and reading conVal throws.
		for( int i = 1; i < conDraw.pLabel.Length; i++ ) descript					+= conDraw.pLabel[i] + " " + cP[i] + " ";

		return descript;
	}
}
