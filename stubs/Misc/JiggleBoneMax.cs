// Stand-in for JiggleBoneMax (a bone-jiggle animation package component): a plain MonoBehaviour; only `enabled` is used.
public class JiggleBoneMax : UnityEngine.MonoBehaviour { }
