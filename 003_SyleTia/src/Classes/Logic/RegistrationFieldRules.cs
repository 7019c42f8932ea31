using LorveRia.Extensions;
using LorsaRo.DTO.Inscription;
using LorsaRo.Enums;
using LorsaRo.Extensions;

namespace SyleTia.Classes.Logic
{
    // Pure data rules shared by the registration form code path. Extracted here
    // so unit tests can pin the phone-detection logic to a single source of
    // truth, without depending on Avalonia UI types.
    //
    // Phone detection covers both the Phone and the TelephoneSMS prompt types.
    public static class RegistrationFieldRules
    {
        public const string KeyboardModePhone   = "Phone";
        public const string KeyboardModeRegular = "Reg";

        public static bool IsPhoneType(string? promptType)
        {
            return promptType == TicketingPromptElement.DataType.Phone.ToString()
                || promptType == TicketingPromptElement.DataType.TelephoneSMS.ToString();
        }

        public static string ResolveKeyboardMode(string? promptType)
        {
            return IsPhoneType(promptType) ? KeyboardModePhone : KeyboardModeRegular;
        }

        public readonly struct FieldValidation
        {
            public bool MissingRequired { get; init; }
            public bool InvalidPhone    { get; init; }
            public bool IsValid         => !MissingRequired && !InvalidPhone;
        }

        public static FieldValidation Validate(PromptElm elm, string? typedValue, string? countryCode)
        {
            var missingRequired = elm.Required && string.IsNullOrWhiteSpace(typedValue);

            var invalidPhone = false;
            // Every type accepted by IsPhoneType (Phone and TelephoneSMS) is checked for
            // format.
            if (!string.IsNullOrWhiteSpace(typedValue) && IsPhoneType(elm.Type))
            {
                // countryCode is passed on even when it is null.
                var sanitized = typedValue!.CleanedPhoneNumber(countryCode!, out _, out var isCorrect);
                if (!isCorrect || string.IsNullOrWhiteSpace(sanitized))
                    invalidPhone = true;
            }

            return new FieldValidation { MissingRequired = missingRequired, InvalidPhone = invalidPhone };
        }
    }
}
