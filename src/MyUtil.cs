/*
 * Draws a number from 1 to the weight sum, then walks the table, subtracting weights until one
 * covers it.
 */
using UnityEngine;

public class MyUtil {
	/// <summary>
	/// 重み付けテーブルから、重みに応じたランダムなインデックスを返す。
	/// </summary>
	/// <returns>The index.</returns>
	/// <param name="weightTable">Weight table.</param>
	public static int GetRandomIndex(params int[] weightTable) {
		int totalWeight = 0;
		for (int i = 0; i < weightTable.Length; ++i) {
			totalWeight += weightTable[i];
		}
		// With weights {2,5,3} the draw is 1 to 10. A draw of 4 passes index 0 (4−2=2) and lands
		// on index 1, so index 1 wins half the time. All-zero weights return -1.
		int rnd = Random.Range(1, totalWeight + 1);
		int t = -1;
		for (int i = 0; i < weightTable.Length; ++i) {
			if (weightTable[i] >= rnd) {
				t = i;
				break;
			}
			rnd -= weightTable[i];
		}
		return t;
	}
}
