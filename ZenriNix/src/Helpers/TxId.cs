/*
 * Splits a string of the form "name_address": "A_B_7" gives Id "A_B" and Address 7; without an
 * underscore or a byte-sized suffix, Id stays null and Address 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenriNix.Helpers
{
    public class TxId
    {
        public string Id { get; private set; }=null;
        public byte Address { get; private set; }
        public TxId(string idString)
        {
            if (!idString.Contains('_'))
                return;

            string addressString = idString.Remove(0, idString.LastIndexOf('_')+1);
            if (byte.TryParse(addressString,out byte address))
            {
                Address = address;
                Id = idString.Remove(idString.LastIndexOf('_'));
            }
        }
    }
}
