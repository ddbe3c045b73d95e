/*
 * Exposes one shared logger from LogManager as MyLog.log.
 */
using UnityEngine;
using System.Reflection;
using Loxodon.Log;

public class MyLog : MonoBehaviour
{
    public static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
}
