/*
 * Extends SimplePoolObj with one public socks field for pooled instances to carry.
 */
using UnityEngine;
using Utility;

public class SocksPoolObj : SimplePoolObj
{
    public Socks socks;
}
