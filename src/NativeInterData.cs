/*
 * Static title, description and two sprites, shared by every reader of this class.
 */
using System;
using UnityEngine;

public class NativeInterData
{
    #region 插屏自有广告配置

    //标题、描述、图片资源src
    public static String _title, _doc;
    public static Sprite _icon, PicFiles;

    #endregion
}
