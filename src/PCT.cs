/*
 * Holds public static string fields whose values are fixed key names for shared lookups.
 */
using UnityEngine;

public static class PCT
{
    public static string DEF_TIMES_X_S = "definer_value_x_s";
    public static string DEF_VALUE_S = "definer_value_s";
    public static string DEF_VALUE2_S = "definer_value2_s";
    public static string DEF_OF2 = "definer_of2";
    public static string DEF_DIPLOMACY = "definer_diplomacy";
} 
