/*
 * Kinds of key value, numbered SuperKey 0, Number 1, Percent 2.
 */
using System;

namespace LrSuperKeys
{
    public enum ValueType
    {
        SuperKey = 0,
        Number = 1,
        Percent = 2,
    }
}
