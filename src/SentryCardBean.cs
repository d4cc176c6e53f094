/*
 * Holds three integer fields, each set to zero by the parameterless constructor.
 */
using UnityEngine;

public class SentryCardBean  {


    public int cardcode;
    public int action;
    public int cardindex;

    public SentryCardBean() {
        cardcode = 0;
        action = 0;
        cardindex = 0;
    }
}
