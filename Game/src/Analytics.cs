/*
 * Gives a single shared instance with user, gameplay and payment event methods; each call returns
 * without doing anything.
 */
using UnityEngine;
using TinyRoar.Framework;

public class Analytics : Singleton<Analytics> 
{
    public void UserEvent(string key, string value)
    {

    }


    public void GameplayEvent(string key, int value)
    {
    }

    public void PaymentEvent()
    {

    }
}
