/*
 * Module entry contract exposing a settable list of language resource URIs.
 */
using System;
using System.Collections.Generic;

namespace AppService.Component
{
    /// <summary>
    /// 模块抽象类，所有plugin必须继承该抽象类
    /// </summary>
    public interface IMyModuleEntry 
    {
        List<Uri> LanguageUris { get; set; }

    }
}
