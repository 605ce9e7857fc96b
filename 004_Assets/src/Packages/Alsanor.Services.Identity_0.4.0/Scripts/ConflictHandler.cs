/*
 * Carries an identity conflict found while associating a primary identity, together with the
 * function that resumes association once the user decides. IdentityConflictWithContinuation holds
 * the conflict data and the decision function. IdentityConflict wraps it for the game, and adds
 * ContinueAssociations to receive whatever the decision produces. Calling ContinueWith runs the
 * decision on a worker thread. The result may be a final IdentityResult or another conflict, so
 * conflicts can chain.
 */
using System;
using Alsanor.Lambda.Control.Monad;
using Alsanor.ThreadSafe;

namespace Alsanor.Services.Identity
{
    public sealed class IdentityConflictWithContinuation
    {
        internal readonly ConflictType ConflictType;
        /// <summary>
        /// Takes true to adopt the new passport and false to keep the current one. It returns
        /// either a finished result or a further conflict.
        /// </summary>
        internal readonly Func<bool, Either<IdentityResult, IdentityConflictWithContinuation>> ContinueWithDecision;
        internal readonly Maybe<Passport> CurrentPassport;
        internal readonly Passport NewPassport;
        internal readonly Maybe<string> NewStateId;

        public IdentityConflictWithContinuation(ConflictType conflictType,
            Func<bool, Either<IdentityResult, IdentityConflictWithContinuation>> continueWithDecision,
            Maybe<Passport> currentPassport, Passport newPassport, Maybe<string> newStateId)
        {
            ConflictType = conflictType;
            ContinueWithDecision = continueWithDecision;
            CurrentPassport = currentPassport;
            NewPassport = newPassport;
            NewStateId = newStateId;
        }
    }

    public sealed class IdentityConflict
    {
        private readonly IdentityConflictWithContinuation _identityConflictWithContinuation;

        public IdentityConflict(IdentityConflictWithContinuation identityConflictWithContinuation,
            Action<Either<IdentityResult, IdentityConflictWithContinuation>> continueAssociations)
        {
            ContinueAssociations = continueAssociations;
            _identityConflictWithContinuation = identityConflictWithContinuation;
        }

        /// <summary>
        /// Receives the decision's outcome. IdentityService sets this to re-run its association
        /// handling and report the result to the game again.
        /// </summary>
        public Action<Either<IdentityResult, IdentityConflictWithContinuation>> ContinueAssociations { get; set; }

        public ConflictType ConflictType
        {
            get { return _identityConflictWithContinuation.ConflictType; }
        }

        /**
         * Optional current passport. Can be Maybe.None
         */
        public Maybe<Passport> CurrentPassport
        {
            get { return _identityConflictWithContinuation.CurrentPassport; }
        }

        /**
        * New passport which causes conflict
        */
        public Passport NewPassport
        {
            get { return _identityConflictWithContinuation.NewPassport; }
        }

        public Maybe<string> NewStateId
        {
            get { return _identityConflictWithContinuation.NewStateId; }
        }

        /**
         * Add passport to work with as primary passport.
         * @param User response decision for passports
         * */

        public void ContinueWith(Passport passport)
        {
            Scheduler.StartOnWorkerThread(() => ContinueWithAsync(passport));
        }

        /// <summary>
        /// Runs on the calling thread. ContinueWith is the variant that schedules this on a worker
        /// thread. Passport does not override Equals, so only the exact NewPassport instance counts
        /// as choosing the new passport. An equal-valued copy gives false and keeps the current
        /// one.
        /// </summary>
        public void ContinueWithAsync(Passport passport)
        {
            var newPassportShouldBeTakenOver = NewPassport.Equals(passport);

            var result = _identityConflictWithContinuation.ContinueWithDecision(newPassportShouldBeTakenOver);

            ContinueAssociations(result);
        }
    }
}
