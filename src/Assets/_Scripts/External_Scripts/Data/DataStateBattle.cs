/*
 * Keeps four battle stats in a flat int array for serialization and converts it to and from the
 * named Parameter class.
 */
using UnityEngine;

[System.Serializable]
public class DataStateBattle {
	public class Parameter {
		public int Play;
		public int Score;
		public int Time;
		public int Wave;
	}
	
	// Public
	public int[] data;	// 0 = play, 1 = score, 2 = time, 3 = wave
	
	// Constructor
	public DataStateBattle() {
		data = new int[4];	// 0 = play, 1 = score, 2 = time, 3 = wave
	}
	
	// Method
	public Parameter getParameter() {
		Parameter result = new Parameter();
		result.Play = data[0];
		result.Score = data[1];
		result.Time = data[2];
		result.Wave = data[3];
		return result;
	}
	public void setParameter(Parameter p) {
		// A new array replaces the old one, so anything still holding the previous array keeps the
		// old values.
		data = new int[4];
		data[0] = p.Play;
		data[1] = p.Score;
		data[2] = p.Time;
		data[3] = p.Wave;
	}
}
