/*
 * Void callback with no parameters, declared in the Facebook.Unity namespace.
 */
using UnityEngine;

namespace Facebook.Unity 
{
    public delegate void InitDelegate();
}
