/*
 * Maps a DataContract record named bexist, with no XML namespace, onto five properties whose Order
 * values fix the element sequence.
 */
using System;
using System.Runtime.Serialization;

namespace Demat.Business.WebService.Object {
	[DataContract( Name = "bexist", Namespace = "" )]
	class RemoteBonEnlevementSaveResponse {
		#region DataMember

		[DataMember( Name = "paysSite", Order = 1 )]
		public String CodePaysSite { get; set; }

		[DataMember( Name = "idmSite", Order = 2 )]
		public String IDMSite { get; set; }

		/// <summary>
		/// Non-nullable, so a missing quand element leaves DateTime's default value.
		/// </summary>
		[DataMember( Name = "quand", Order = 3 )]
		public DateTime DateCreation { get; set; }

		[DataMember( Name = "qrCode", Order = 4 )]
		public String QrCode { get; set; }

		[DataMember( Name = "pdf", Order = 5 )]
		public string Pdf { get; set; }

		#endregion
	}
}
