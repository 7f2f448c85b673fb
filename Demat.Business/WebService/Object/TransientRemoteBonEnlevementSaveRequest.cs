/*
 * Groups the string dictionaries and lists gathered for a save request into a value type without
 * serialization attributes; every property starts null, and copies share the same collection
 * instances.
 */
using System;
using System.Collections.Generic;
using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.WebService.Object {
	struct TransientRemoteBonEnlevementSaveRequest {
		public IDictionary<string, string> Proprietes { get; set; }
		public IDictionary<string, string> Complements { get; set; }
		public IDictionary<string, string> GeolocalisationKml { get; set; }
		public IList<string> DemarchesQualite { get; set; }
		public IList<ILot> Lots { get; set; }
		public IList<INombre> Nombres { get; set; }
		public IList<INombre> NombresEtape { get; set; }
	}
}
