/*
 * Language-pack contract built on WPF resource dictionaries: a registry key set by
 * SetLanguageRegisterKey holds the stored pack name, Init takes a root element and resource URIs,
 * ChangeLanguage switches packs and LanguageChangedEvent is offered to listeners, and GetString
 * looks up keys. WindowManager calls GetDefaultResourceDictionarys with a window type's assembly
 * and merges any non-null result into that window's resources.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using AppService.Component;

namespace AppService.Component
{
    public interface ILanguageService
    {
        event EventHandler<LanguageChangedEventArgs> LanguageChangedEvent;
        /// <summary>
        /// 设置语言包对应的注册表地址
        /// </summary>
        void SetLanguageRegisterKey(string registerKey);

        /// <summary>
        /// 获取注册表中记录的语言包名称
        /// </summary>
        string GetRegisterLanguageName();
        /// <summary>
        /// 初始化语言加载信息，注有些窗体加载之前会初始化该类，为避免加载语言包资源后被新的语言包资源覆盖，该方法只加载一次
        /// </summary>
        void Init(FrameworkElement root, IList<Uri> uris);
        void ChangeLanguage(string name);
        /// <summary>
        /// 获取当前语言包信息
        /// </summary>
        LanguageItemInfo CurrentInfo { get; }
        /// <summary>
        /// 获取值
        /// </summary>
        string GetString(string key, FrameworkElement root);

        /// <summary>
        /// 获取值
        /// </summary>
        string GetString(string key);

        /// <summary>
        /// 获取默认语言包
        /// </summary>
        ResourceDictionary GetDefaultResourceDictionary(FrameworkElement root);
        /// <summary>
        /// 获取默认语言包集合
        /// </summary>
        ResourceDictionary[] GetDefaultResourceDictionarys(System.Reflection.Assembly assembly);
    }
}
