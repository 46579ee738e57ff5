/*
 * Static helpers for comparing floating-point values within a fixed tolerance and for filling,
 * shuffling, growing and shrinking plain arrays in place through ref parameters.
 */
using System;
using System.Security;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace General_Definitions
{
	public static class Funcs
	{		
		/// <summary>
		/// Tolerance for the Is* comparisons: IsEQ(1.0, 1.000005) is true, and IsGT(1.00002, 1.0)
		/// is true because the gap of 0.00002 exceeds it.
		/// </summary>
		public const double EPSILON = 0.00001;
		public const double VeryBigNumber = 1e30;

		public static float MAX (float x, float y) { return (x >= y) ? x : y; }
		public static float MIN (float x, float y) { return (x <= y) ? x : y; }

		public static double MAX (double x, double y) { return (x >= y) ? x : y; }
		public static double MIN (double x, double y) { return (x <= y) ? x : y; }

		public static bool IsEQ (double x, double y) { return (Math.Abs (x - y) <= EPSILON); }
		public static bool IsLT (double x, double y) { return ((x - y) < -EPSILON); }
		/// <summary>
		/// IsLE and IsGE include the tolerance band, so IsLE(1.000005, 1.0) is true while IsLT(1.0,
		/// 1.000005) is false.
		/// </summary>
		public static bool IsLE (double x, double y) { return ((x - y) <= EPSILON); }
		public static bool IsGT (double x, double y) { return ((x - y) > EPSILON); }
		public static bool IsGE (double x, double y) { return ((x - y) >= -EPSILON); }

		public static bool IsPositive (double x) { return (x > EPSILON); }
		public static bool IsNegative (double x) { return (x < -EPSILON); }
		public static bool IsZero (double x) { return (Math.Abs (x) <= EPSILON); }
		/// <summary>
		/// Inclusive at both ends, each widened by EPSILON.
		/// </summary>
		public static bool IsBetween (double Val, double LB, double UB) { return (IsGE (Val, LB) && IsLE (Val, UB)); }

		/// <summary>
		/// A null array is left untouched, and the ref parameter is never reassigned here.
		/// </summary>
		public static void FillArray<T> (ref T[] Arr, T Val)
		{
			if (Arr == null)
				return;

			for (int i = 0; i < Arr.Length; i++)
				Arr [i] = Val;
		}

		public static void FillArray<T> (ref T[,] Arr, T Val)
		{
			if (Arr == null)
				return;

			for (int i = 0; i < Arr.GetLength (0); i++)
				for (int j = 0; j < Arr.GetLength (1); j++)
					Arr [i, j] = Val;
		}
        
		public static void FillArray<T> (ref T[,,] Arr, T Val) 
		{
			if (Arr == null)
				return;

			for (int i = 0; i < Arr.GetLength (0); i++)
				for (int j = 0; j < Arr.GetLength (1); j++)
					for (int k = 0; k < Arr.GetLength(2); k++)
						Arr[i, j, k] = Val;
		}

		public static void RandomShuffle<T>(ref T[] Arr)
		{
			// The fixed seed gives the same sequence of Length random pair swaps for every array
			// of a given length, so results repeat between runs; a swap may pick the same index
			// twice.
			const int Seed = 12345;
			System.Random Rand = new System.Random(Seed);
			int Index0, Index1;

			for (int i = 0; i < Arr.Length; i++)
			{
				Index0 = Rand.Next (Arr.Length);
				Index1 = Rand.Next (Arr.Length);
				T Temp = Arr[Index0];
				Arr [Index0] = Arr [Index1];
				Arr [Index1] = Temp;
			}
		}

		/// <summary>
		/// A null or empty array becomes a new one-element array; otherwise each call copies the
		/// whole array into one slot longer, so n pushes cost O(n^2) copies.
		/// </summary>
		public static void PushBack<T>(ref T[] Arr, T Val)
		{
			if ((Arr == null) || (Arr.Length == 0))
				Arr = new T[1];
			else
				Array.Resize<T> (ref Arr, Arr.Length+1);

			Arr [Arr.Length-1] = Val;
		}

		public static void PopBack<T>(ref T[] Arr)
		{
			if ((Arr == null) || (Arr.Length == 0))
				return;

			// Drops the last element; a null or empty array is left unchanged.
			Array.Resize<T> (ref Arr, Arr.Length-1);
		}

		public static void RemoveAt<T>(ref T[] Arr, int Index)
		{
			if ((Arr == null) || (Arr.Length == 0))
				return;

			// Shifts the later elements left over Index and then trims the last slot, so removing
			// index 1 from [a,b,c] gives [a,c]; with Index at or past the last position the loop
			// does nothing and only the last element is dropped.
			for (int i=Index; i<Arr.Length-1; i++) {
				Arr[i] = Arr[i+1];
			}

			Array.Resize<T> (ref Arr, Arr.Length-1);
		}
	}
}
