/*
 * Delegate signature for a trigger success callback that receives the sender and an untyped
 * payload.
 */
namespace TwitchConnect
{
    public delegate void OnTriggerSuccesful(object sender, object payload);
}
