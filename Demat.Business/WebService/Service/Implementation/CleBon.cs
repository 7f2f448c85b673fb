/*
 * Pairs a date with an Idm string; both are set by the constructor and stay writable afterwards.
 */
namespace Demat.Business.WebService.Service.Implementation
{
    using System;

    public class CleBon
    {
        public DateTime Date { get; set; }
        public string Idm { get; set; }

        public CleBon(DateTime date, string idm)
        {
            Date = date;
            Idm = idm;
        }
    }
}
