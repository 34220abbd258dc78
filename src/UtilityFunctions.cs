/*
 * Returns every value of enum T in the order Enum.GetValues gives; a T that is not an enum throws.
 */
using System;
using System.Collections.Generic;

public static class UtilityFunctions {
	public static IEnumerable<T> getEnumCollection<T>() {
		return (T[])Enum.GetValues(typeof(T));
	}
}
