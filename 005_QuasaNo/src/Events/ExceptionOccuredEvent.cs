/*
 * Prism event that passes an Exception to subscribers when one is reported.
 */
using System;
using Prism.Events;

namespace QuasaNo.Events
{
    public class ExceptionOccuredEvent : PubSubEvent<Exception>
    { }
}
