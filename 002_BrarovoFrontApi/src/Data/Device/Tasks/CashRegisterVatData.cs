/*
 * Declares a serializable class for VAT data that has no members.
 */
using System;

namespace Brarovo.Front.Api.Data.Device.Tasks
{
    [Serializable]
    public class CashRegisterVatData
    {
    }
}
