/*
 * Stores named variables as a list of name/value pairs with boxed values. CScript.judgment and
 * CScript.Calculator read them by name, and Calculator writes assignment results back with
 * SetValue. Names are matched exactly by linear scan, duplicates are allowed, and FindHensuu
 * returns the earliest match.
 */
using UnityEngine;
using System.Collections.Generic;

public class HMF
{
    public class HensuuProp
    {
        internal string Name;
        internal object Data;
    }


    private int findindex;  //内部検索用のメンバ（変数検索用のフレーバー）

    public List<HensuuProp> HensuuData;

    public  HMF()
    {
        HensuuData = new List<HensuuProp>();
    }
#region H_Data

    /// <summary>
    /// htype must be a name that Type.GetType resolves, e.g. "System.Int32". The stored value is
    /// data itself, whose runtime type decides whether Calculator evaluates as int or float.
    /// </summary>
    public void CreateHensuu<T>(string htype,string name, T data)
    {
        HensuuProp tmpHensuu = new HensuuProp();
        tmpHensuu.Name = name;
        if (System.Type.GetType(htype).FullName == "System.String")
        {
            tmpHensuu.Data = System.Activator.CreateInstance(System.Type.GetType("System.String"), new object[] { data.ToString().ToCharArray() });
        }
        else
        {
            tmpHensuu.Data = System.Activator.CreateInstance(System.Type.GetType(htype));
        }
        tmpHensuu.Data = data;
        HensuuData.Add(tmpHensuu);
    }
    /// <summary>
    /// Returns null for an unknown name, so SetValue needs the name to exist.
    /// </summary>
    public HensuuProp FindHensuu(string name)
    {
        foreach (HensuuProp data in HensuuData)
        {
            if (data.Name == name)
            {
                return data;
            }
        }
        return null;
    }


    public void SetValue<T>(string name, T value)
    {
        HensuuProp tmp = FindHensuu(name);
        tmp.Data = value;
    }

    public void GetValue<T>(string name, ref T value)
    {
        foreach (HensuuProp tmp in HensuuData)
        {
            if (tmp.Name == name)
            {
                // Convert.ChangeType rounds halves to even, so a stored float 3.5 read as int
                // gives 4 and 2.5 gives 2.
                value = (T)System.Convert.ChangeType(tmp.Data, typeof(T));
                return;
            }
            value = default(T);
        }
    }

    public void Remove(string name)
    {
        // Scans from the end, so with duplicate names the latest entry is removed, one per call.
        for (int i = HensuuData.Count - 1; i >= 0; --i)
        {
            if (HensuuData[i].Name == name)
            {
                    HensuuData.Remove(HensuuData[i]);
                    return;
            }
        }
    }
    #endregion

}
