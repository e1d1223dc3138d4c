/*
 * Keeps a table of the current year's holiday entries fetched over HTTP, and uses it to decide
 * whether a date counts as a game day. AddHolidayDic fills the shared key list and dictionary from
 * the response's holiday collection, keyed by each entry's date. JudIsGame formats the date as
 * yyyy-MM-dd. If the date is listed, it returns that entry's holiday flag; otherwise it falls back
 * to a check of today's day of the week.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine.Networking;

/// <summary>
/// 判断日期
/// </summary>
public static class JudgeHoliday
{
    /// <summary>
    /// Both collections are static and only grow. A second AddHolidayDic call adds the same dates
    /// to the list again, and Dictionary.Add throws ArgumentException on the repeated key.
    /// </summary>
    public static Dictionary<string, JsonData> judHolidayDic = new Dictionary<string, JsonData>();
    public static List<string> holidayDicKeyList = new List<string>();

    /// <summary>
    /// 向JudHolidayDic字典里添加节假日信息 HTTP GET请求
    /// </summary>
    public static void AddHolidayDic()
    {
        // The callback runs only when the GET completes, so until then the table is empty and
        // JudIsGame falls back to the weekday rule.
        string year = DateTime.Now.Year.ToString();
        string domain = string.Format("http://timor.tech/api/holiday/year/{0}", year);

        HttpRequest.Instance.StartGet(domain, null, UnityWebRequest.kHttpVerbGET, (bool isOk, string res) =>
        {
            // On failure nothing is added.
            if (isOk)
            {
                for (int i = 0; i < JsonMapper.ToObject(res)["holiday"].Count; i++)
                {
                    holidayDicKeyList.Add(JsonMapper.ToObject(res)["holiday"][i]["date"].ToString());
                    judHolidayDic.Add(JsonMapper.ToObject(res)["holiday"][i]["date"].ToString(),
                        JsonMapper.ToObject(res)["holiday"][i]);
                }
            }
        });
    }
    /// <summary>
    /// 判断竞猜时间是否开启
    /// </summary>
    /// <param name="year">年份</param>
    /// <param name="month">月份</param>
    /// <param name="day">日期</param>
    /// <returns>返回：自定义启动时间的值</returns>
    public static bool JudIsGame(int year, int month, int day)
    {
        string mString, dString;

        // Zero-pads month and day to two digits so the key matches the stored date strings; for
        // example, month 5 and day 1 become 05 and 01.
        if (month < 10) mString = "0" + month.ToString();
        else mString = month.ToString();

        if (day < 10) dString = "0" + day.ToString();
        else dString = day.ToString();

        string time = year.ToString() + "-" + mString + "-" + dString;
        return JudWeekHoliday(time);
    }

    /// <summary>
    /// 判断当前的日期是否在假日字典里
    /// </summary>
    /// <param name="nowTime"></param>
    /// <returns></returns>
    private static bool JudWeekHoliday(string nowTime)
    {
        bool isHoliday = false;
        for (int i = 0; i < holidayDicKeyList.Count; i++)
        {
            if (holidayDicKeyList[i] == nowTime)
            {
                isHoliday = true;
                break;
            }
            else
            {
                isHoliday = false;
            }
        }

        // A listed date returns its own flag, so a listed non-holiday gives false even on a
        // weekend; an unlisted date falls through to JudWeek.
        return isHoliday ? JudHoliday(nowTime) : JudWeek();
    }
    /// <summary>
    /// 判断是否是周末
    /// </summary>
    /// <returns></returns>
    private static bool JudWeek()
    {
        // Friday, Saturday and Sunday all return true, judged from the current system date.
        if (DateTime.Now.DayOfWeek == DayOfWeek.Saturday
            || DateTime.Now.DayOfWeek == DayOfWeek.Sunday
            || DateTime.Now.DayOfWeek == DayOfWeek.Friday)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 判断假日字典里的日期是不是法定假日
    /// </summary>
    /// <param name="nowTime">字典里的时间</param>
    /// <returns>是法定假日：返回true，不是返回false</returns>
    private static bool JudHoliday(string nowTime)
    {
        // Compares the flag's string form against "True", the text a JSON true gives through
        // ToString.
        if (judHolidayDic[nowTime]["holiday"].ToString() == "True")
        {
            return true;
        }
        return false;
    }
}
