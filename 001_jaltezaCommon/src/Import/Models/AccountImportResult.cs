/*
 * Immutable outcome of importing one AccountData, built only through the static factories because
 * the constructor is private. A success result carries the assigned address id and account number.
 * A failure result carries the state naming the failed step, an error message and optionally the
 * exception, while AddressId and AccountNumber stay null.
 */
using System;

namespace jalteza.Common.Import.Models
{
    public class AccountImportResult
    {
        private AccountImportResult(AccountImportResultState resultState, AccountData importedAccount)
        {
            this.ResultState = resultState;
            this.ImportedAccount = importedAccount;
        }

        public AccountImportResultState ResultState { get; }

        public AccountData ImportedAccount { get; }

        public int?        AddressId { get; private set; }

        public string      AccountNumber { get; private set; }

        public string      ErrorMessage { get; private set; }

        public Exception   Exception { get; private set; }


        public static AccountImportResult CreateSuccessResult(AccountData importedAccount, int addressId, string accountNumber)
        {
            return new AccountImportResult(AccountImportResultState.Success, importedAccount)
            {
                AddressId = addressId,
                AccountNumber = accountNumber
            };
        }

        public static AccountImportResult CreateFailureResult(AccountImportResultState failedStep, AccountData importedAccount, string errorMessage)
        {
            return new AccountImportResult(failedStep, importedAccount) { ErrorMessage = errorMessage };
        }

        public static AccountImportResult CreateFailureResult(AccountImportResultState failedStep, AccountData importedAccount, string errorMessage, Exception exception)
        {
            // Reuses the three-argument overload so both failure forms set state, account and
            // message the same way, then adds the exception.
            var result = CreateFailureResult(failedStep, importedAccount, errorMessage);
            result.Exception = exception;
            return result;
        }
    }
}
