/*
 * Holds two serializable integer board settings with their default values.
 */
using System;

[Serializable]
public class BoardConfiguration
{
    public int FadeOutSpeed = 5;
    public int QuedaSpeed = 400;
}
