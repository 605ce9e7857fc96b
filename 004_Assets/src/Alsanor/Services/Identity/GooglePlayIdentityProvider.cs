
/*
 * Gives a three-way outcome for a Google Play validation: error, invalid or valid.
 */
namespace Alsanor.Services.Identity {

    enum GooglePlayValidationResult {

        Error,
        Invalid,
        Valid
    }
}
