/*
 * Reflection record holding a member's info, an IsField flag and a Type.
 */
using System;
using System.Reflection;

namespace LitJson {

    internal struct PropertyMetadata {
        public MemberInfo Info;
        public bool       IsField;
        public Type       Type;
    }
}
