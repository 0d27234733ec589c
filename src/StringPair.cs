/*
 * Plain holder for two related strings.
 */
using UnityEngine;

public class StringPair {

    public string FirstText;
    
    public string SecondText;

}
