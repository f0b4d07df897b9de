/*
 * Declares typed option reads, each taking a fallback value, and typed writes, both addressed by
 * category and key.
 */
using System;

namespace DirectConnect.Options
{
    public interface IOptionsCache
    {
        T GetOption<T>(string category, string key, T fallbackValue);
        bool SetOption<T>(string category, string key, T value);

        event EventHandler OptionsReseted;
    }
}
