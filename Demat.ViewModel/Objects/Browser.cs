/*
 * Display-side helper types. Parameter is a name/value pair with an optional placeholder.
 * ResultParameterAffiche copies every field of a business result parameter. CreerListe converts a
 * whole list of result parameters and returns the copies in a fixed sort order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace Demat.ViewModel.Objects
{
    public class Parameter  
    {
        public string Nom { get; set; }
        public string Value { get; set; }
        public string PlaceHolder { get; set; }
        public Parameter() { }
        public Parameter(string nom, string value)
        {
            Nom = nom;
            Value = value;
        }
    }

    public class ResultParameterAffiche
    {
        public string ParamPrinc { get; set; }
        public string Nom { get; set; }
        public string Description { get; set; }
        public string Description1 { get; set; }
        public string Description2 { get; set; }
        public string Description3 { get; set; }
        public DateTime? Date1 { get; set; }
        public DateTime? Date2 { get; set; }

        /// <summary>
        /// Copies each item, then sorts by ParamPrinc, or by Description when ParamPrinc is null or
        /// empty. For example, items with ParamPrinc "B" and with an empty ParamPrinc and
        /// Description "A" come out with "A" first. OrderBy is stable, so equal keys keep their
        /// input order.
        /// </summary>
        public static IList<ResultParameterAffiche> CreerListe(IList<Business.BusinessObject.Interface.Audit.IResultParameter> resultParameters)
        {
            var retour = new List<ResultParameterAffiche>();
            foreach (var item in resultParameters)
            {
                retour.Add(new ResultParameterAffiche(item));
            }
            return retour.OrderBy(site => string.IsNullOrEmpty(site.ParamPrinc) ? site.Description : site.ParamPrinc).ToList();
        }
        /// <summary>
        /// Copies field by field from the source, which must not be null.
        /// </summary>
        public ResultParameterAffiche(Business.BusinessObject.Interface.Audit.IResultParameter resultParameter)
        {
            ParamPrinc = resultParameter.ParamPrinc;
            Nom = resultParameter.Nom;
            Description = resultParameter.Description;
            Description1 = resultParameter.Description1;
            Description2 = resultParameter.Description2;
            Description3 = resultParameter.Description3;
            Date1 = resultParameter.Date1;
            Date2 = resultParameter.Date2; ;
        }
    }
}
