/*
 * Authenticates one primary identity provider and then each secondary provider in turn. It then
 * records the results in a passbook saved on disk and reports the outcome to the game.
 * ValidateIdentities starts the chain. ReduceIdentityProviders walks the secondaries one callback
 * at a time, then hands over to AssociateIdentities, which continues on a worker thread. The game
 * handler is always marshalled to the main thread. When the state provider reports a conflict, the
 * game receives an IdentityConflict, and its decision feeds back into HandleAssociationResult with
 * the same secondary identities.
 */
using System.Collections.Generic;
using System.Linq;
using Alsanor.Lambda.Control.Monad;
using Alsanor.Lambda.Data;
using Alsanor.ThreadSafe;

namespace Alsanor.Services.Identity
{
    public class IdentityService
    {
        private readonly IStateProvider stateProvider;
        private readonly PassBook passbook;

        public IdentityService(IStateProvider sP, PrimaryIdentityProvider primaryIdentityProvider, List<IIdentityProvider> secondaryIdentityProviders,
            IdentityResultHandler makeGameHandleIdentityResult, string passbookDirectory) {

            PrimaryIdentityProvider = primaryIdentityProvider;
            SecondaryIdentityProviders = secondaryIdentityProviders;

            // Wraps the game's handler so every result, including ones produced on worker threads,
            // reaches it on the main thread.
            MakeGameHandleIdentityResult = (result) => {
                Scheduler.ExecuteOnMainThread(() => makeGameHandleIdentityResult(result));
            };


            PassbookDirectory = passbookDirectory;

            this.stateProvider = sP;
            // Loaded once here. All later association steps change this same instance and rewrite
            // it to PassbookDirectory.
            this.passbook = PassBook.LoadPassbook(PassbookDirectory);
        }

        private PrimaryIdentityProvider PrimaryIdentityProvider { get; set; }
        private List<IIdentityProvider> SecondaryIdentityProviders { get; set; }
        public IdentityResultHandler MakeGameHandleIdentityResult { get; private set; }
        private string PassbookDirectory { get; set; }
		
		public string PrimaryIdentityProviderId {
			get {
				return PrimaryIdentityProvider.Id;
			}
		}

        public void ValidateIdentities()
        {
            // A failed primary sign-in becomes a null primary identity. Association still goes
            // ahead with that null.
            PrimaryIdentityProvider.Authenticate((result) =>
				ReduceIdentityProviders(SecondaryIdentityProviders, result.ValueOr((Identity)null), new List<Identity>()));
        }

        /// <summary>
        /// Recursive through callbacks: each provider starts only after the previous one calls
        /// back. For providers [A, B], A's callback adds A's identity if present and recurses on
        /// [B]; B's callback recurses on an empty list, which triggers association. A provider that
        /// never calls back stops the chain. Failed providers are skipped and not added.
        /// </summary>
        private Unit ReduceIdentityProviders(IEnumerable<IIdentityProvider> providers, Identity primaryIdentity, List<Identity> validatedIdentities) {
            if (providers.Count() == 0) {
                AssociateIdentities(primaryIdentity, validatedIdentities);
                return Unit.Default;
            }
            var restIdentityProviders = providers.Skip(1);
            providers.First()
                .Authenticate(result => {
				    result.Map(r => {
						validatedIdentities.Add(r); 
						return Unit.Default;
					});
    				ReduceIdentityProviders(restIdentityProviders, primaryIdentity, validatedIdentities);
            });
            return Unit.Default;
        }

        public void AssociateIdentities(Identity primaryIdentity, List<Identity> secondaryIdentitites) {
            Scheduler.StartOnWorkerThread(() => AssociateIdentitiesAsync(primaryIdentity, secondaryIdentitites));
        }

        /// <summary>
        /// Runs on the caller's thread. AssociateIdentities is the variant that schedules it on a
        /// worker thread. The passbook is saved straight after the primary association, before
        /// conflicts are handled or secondaries are added.
        /// </summary>
        public void AssociateIdentitiesAsync(Identity primaryIdentity, List<Identity> secondaryIdentitites) {
            var associationResult = stateProvider.AssociatePrimaryIdentity(passbook, primaryIdentity);
            PassBook.SavePassbook(passbook, PassbookDirectory);
			
            MakeGameHandleIdentityResult(HandleAssociationResult(associationResult, secondaryIdentitites));
        }


        /// <summary>
        /// Secondaries are associated only when the primary association succeeded. A conflict
        /// defers them until the decision resolves into success.
        /// </summary>
        private Either<IdentityResult, IdentityConflict> HandleAssociationResult(Either<IdentityResult, IdentityConflictWithContinuation> associationResult,
            List<Identity> secondaryIdentitites) {

            if (associationResult.IsSuccess())
            {
                PassBook.SavePassbook(passbook, PassbookDirectory);

                foreach (var secondaryIdentity in secondaryIdentitites)
                {
                    stateProvider.AssociateSecondaryIdentity(passbook, secondaryIdentity);    
                }

                PassBook.SavePassbook(passbook, PassbookDirectory);
			}
			
			return associationResult.From(
                (IdentityResult a) => Either.Success<IdentityResult, IdentityConflict>(a),
                (IdentityConflictWithContinuation b) => Either.Failure<IdentityResult, IdentityConflict>(new IdentityConflict(b,
                    result =>
                    {
                        // Re-entering here lets a chain of conflicts each go back to the game.
                        // Secondaries are associated once, on the first success.
                        MakeGameHandleIdentityResult(HandleAssociationResult(result, secondaryIdentitites));
						
					}))
            );
        }
    }
}
