/*
 * Converts signing-package output models from the REST client into the matching input models, so a
 * fetched package can be sent back as input. The package overload is the entry point: it copies
 * the package settings, fetches each listed document and signer in full through the supplied APIs,
 * and converts reminders locally. The other overloads convert one object each: documents with
 * their three field kinds, reminders, signers and signer TSP info. Enum values move between output
 * and input enum types by cast, which in C# keeps the numeric value rather than the name, so each
 * pair must use the same numbering.
 */
using SignDocRest8.Api;
using SignDocRest8.Model;
using System.Collections.Generic;

namespace SignDocRest8
{
    public static class Extensions
    {
		/// <summary>
		/// Makes one documents call per document entry and one signers call per signer entry, so a
		/// package with three documents and two signers costs five requests. Any call that throws
		/// ends the conversion with nothing returned. The entry lists are read for Count, so they
		/// must not be null.
		/// </summary>
		public static RestSigningPackageInput ToInput(this RestSigningPackageOutput pack, ISignersApi signersApi, IDocumentsApi docApi)
		{
			var sp = new RestSigningPackageInput()
			{
				AuditTrailOptions = pack.AuditTrailOptions,
				Custom = pack.Custom,
				Description = pack.Description,
				ExpirationDate = pack.ExpirationDate,
				InPersonEnabled = pack.InPersonEnabled,
				MailMessage = pack.MailMessage,
				MailSubject = pack.MailSubject,
				Name = pack.Name,
				StartDate = pack.StartDate,
				ProcessingType = (RestSigningPackageInput.ProcessingTypeEnum?)pack.ProcessingType,
				State = (RestSigningPackageInput.StateEnum?)pack.State,
				Type = (RestSigningPackageInput.TypeEnum?)pack.Type
			};

			// load documents including their content
			sp.Documents = new List<RestDocumentInput>(pack.DocumentEntries.Count);
			foreach (RestDocumentListEntry entry in pack.DocumentEntries)
			{
				// The list entry gives only an id, so the full document is fetched here to get its
				// content and field lists for the document overload.
				var doc = docApi.GetDocumentFromSigningPackageUsingGET2(pack.Id, entry.Id, null, null, null, true);
				sp.Documents.Add(ToInput(doc));
			}

			sp.Reminders = new List<RestReminderInput>(pack.ReminderEntries.Count);
			foreach (RestReminderOutput reminder in pack.ReminderEntries)
			{
				sp.Reminders.Add(ToInput(reminder));
			}

			sp.Signers = new List<RestSignerInput>(pack.SignerEntries.Count);
			foreach (RestSignerListEntry entry in pack.SignerEntries)
			{
				// As with documents, the signer list entry supplies just the id, and the complete
				// signer output is loaded before it is converted.
				var signer = signersApi.GetSignerUsingGET2(pack.Id, entry.Id, null);
				sp.Signers.Add(ToInput(signer));
			}

			return sp;
		}

		/// <summary>
		/// The three field lists are read for Count and must not be null, though they may be empty.
		/// Format is a nullable cast, so a missing format stays null.
		/// </summary>
		public static RestDocumentInput ToInput(this RestDocumentOutput doc)
		{
			var input = new RestDocumentInput()
			{
				Content = doc.Content,
				Name = doc.Name,
				Custom = doc.Custom,
				Description = doc.Description,
				DocumentMessage = doc.DocumentMessage,
				FileName = doc.FileName,
				Format = (RestDocumentInput.FormatEnum?)doc.Format,
				Id = doc.Id,
				Order = doc.Order,
				Thumbnail = doc.Thumbnail
			};

			// Each list is sized to the source count and filled in source order, so field
			// positions match those of the output document.
			input.SignatureFields = new List<RestSignatureFieldInput>(doc.SignatureFields.Count);
			foreach (RestSignatureFieldOutput field in doc.SignatureFields)
			{
				input.SignatureFields.Add(ToInput(field));
			}

			input.TextFields = new List<RestTextFieldInput>(doc.TextFields.Count);
			foreach (RestTextFieldOutput field in doc.TextFields)
			{
				input.TextFields.Add(ToInput(field));
			}

			input.CheckboxFields = new List<RestCheckboxFieldInput>(doc.CheckboxFields.Count);
			foreach (RestCheckboxFieldOutput field in doc.CheckboxFields)
			{
				input.CheckboxFields.Add(ToInput(field));
			}
			return input;
		}

		public static RestSignatureFieldInput ToInput(this RestSignatureFieldOutput field)
		{
			var input = new RestSignatureFieldInput()
			{
				Widgets = field.Widgets,
				AlternateName = field.AlternateName,
				Description = field.Description,
				Id = field.Id,
				Name = field.Name,
				_ReadOnly = field._ReadOnly,
				Required = field.Required,
				SignerId = field.SignerId,
				SigningModeOptions = new List<RestSignatureFieldInput.SigningModeOptionsEnum>(field.SigningModeOptions.Count),
				Stage = field.Stage
			};
			// Modes are cast one by one because a list of one enum type cannot be cast to a list
			// of another.
			foreach (var modeTag in field.SigningModeOptions)
				input.SigningModeOptions.Add((RestSignatureFieldInput.SigningModeOptionsEnum)modeTag);
			return input;
		}

		public static RestTextFieldInput ToInput(this RestTextFieldOutput field)
		{
			return new RestTextFieldInput()
			{
				Widgets = field.Widgets,
				AlternateName = field.AlternateName,
				Description = field.Description,
				Id = field.Id,
				MaxLength = field.MaxLength,
				MultiLine = field.MultiLine,
				Name = field.Name,
				_ReadOnly = field._ReadOnly,
				Required = field.Required,
				SignerId = field.SignerId,
				Stage = field.Stage,
				Value = field.Value
			};
		}

		public static RestCheckboxFieldInput ToInput(this RestCheckboxFieldOutput field)
		{
			return new RestCheckboxFieldInput()
			{
				Widgets = field.Widgets,
				AlternateName = field.AlternateName,
				_Checked = field._Checked,
				Description = field.Description,
				Id = field.Id,
				Name = field.Name,
				_ReadOnly = field._ReadOnly,
				Required = field.Required,
				SignerId = field.SignerId,
				Stage = field.Stage
			};
		}

		public static RestReminderInput ToInput(this RestReminderOutput reminder)
		{
			return new RestReminderInput()
			{
				Days = reminder.Days,
				Id = reminder.Id,
				Type = (RestReminderInput.TypeEnum?)reminder.Type
			};
		}

		public static RestSignerInput ToInput(this RestSignerOutput signer)
		{
			// TSP info is optional: a null value is passed through as null instead of being handed
			// to the TSP overload.
			var input = new RestSignerInput()
			{
				AccessCodeDeliveryParameters = signer.AccessCodeDeliveryParameters,
				AccessCodeDeliveryPluginId = signer.AccessCodeDeliveryPluginId,
				AuthenticationMode = (RestSignerInput.AuthenticationModeEnum?)signer.AuthenticationMode,
				ClientCertificateRequired = signer.ClientCertificateRequired,
				CommentForDecline = signer.CommentForDecline,
				_Delegate = signer._Delegate,
				Email = signer.Email,
				EsignConsentRequired = signer.EsignConsentRequired,
				FirstName = signer.FirstName,
				GdprConsentRequired = signer.GdprConsentRequired,
				Id = signer.Id,
				LastName = signer.LastName,
				Name = signer.Name,
				Order = signer.Order,
				PreferredLanguage = signer.PreferredLanguage,
				ReasonForDecline = (RestSignerInput.ReasonForDeclineEnum?) signer.ReasonForDecline,
				RelatedUser = signer.RelatedUser,
				Role = (RestSignerInput.RoleEnum?) signer.Role,
				Stage = signer.Stage,
				TspSignerInfo = signer.TspSignerInfo == null ? null : ToInput(signer.TspSignerInfo)
			};

			return input;
		}

		public static RestTSPSignerInfoInput ToInput(this RestTSPSignerInfoOutput tsp)
		{
			// Every value passed to the constructor is replaced by the assignments below.
			var input = new RestTSPSignerInfoInput(null, null, null, default(RestTSPSignerInfoInput.TspSignatureTypeEnum));
			input.TspCredentials = tsp.TspCredentials;
			input.TspPluginId = tsp.TspPluginId;
			// This cast is not nullable, so the output must carry a signature type.
			input.TspSignatureType = (RestTSPSignerInfoInput.TspSignatureTypeEnum)tsp.TspSignatureType;
			input.TspSignatureDocuments = new List<string>();
			// The output holds document objects, but the input takes only their ids, kept in
			// source order.
			foreach (RestTSPSignatureDocument doc in tsp.TspSignatureDocuments)
			{
				input.TspSignatureDocuments.Add(doc.DocumentId);
			}
			return input;
		}
	}
}
