/*
 * Counters stored as JSON in RedEnvelope.sav through LocalDataMgr's save and load.
 */
using System;

[Serializable]
public class RedEnvelopeRainSaveData
{
    public int triggerNum;
    public int wAwardPro;
    public int gAwardPro;
    public int frequency;
}
