using UnityEngine;

// Event delegates used throughout the scripts. Global, because most files use them without a using.
public delegate void ED_Void();
public delegate void ED_Void_I(int value);
public delegate void ED_Void_F(float value);
public delegate void ED_Void_S(string value);
public delegate void ED_Void_V3_I_B(Vector3 vec, int value, bool flag);
public delegate void ED_1Param<T>(T arg);
public delegate void ED_2Param<T1, T2>(T1 arg1, T2 arg2);
public delegate void ED_3Param<T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3);
