/*
 * File item with name, suffix, float size, local path and creation time; only IsSelected is
 * settable.
 */
using System;

namespace GoogleDataRecovery.Models.WhatsApp
{
    public interface IData
    {
        string Name { get; }
        bool IsSelected { get; set; }
        string Suffix { get; }
        float Size { get; }
        string LocalPath { get; }
        DateTime CreateTime { get; }
    }
}
