/*
 * Tutorial step that finishes when the modal named by tutorialStepData.target closes. DoExecute
 * first asks the modality manager for that modal. If it is already registered, the step waits for
 * ModalClosedSignal. Otherwise it waits for ModalOpenedSignal, then for that handle's
 * CloseCompleteEvent, and it schedules a 20-second check that ends the step if the modal never
 * appears. Every ending path calls ExecuteFinalStep with no argument for "FTUE_RANKUP" and with 1
 * for any other step.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace TabTale.CityGirl
{
    public class TutorialModalClosedCommand : TutorialStepCommand
    {
        [Inject]
        public ModalClosedSignal modalClosedSignal { get; set; }

        [Inject]
        public ModalOpenedSignal modalOpenedSignal { get; set; }

        [Inject]
        public IModalityManager modalityManager { get; set; }

        bool isModalOpen;
        /// <summary>
        /// True only while OnModalOpened is subscribed, so RemoveListeners detaches it only in that
        /// case.
        /// </summary>
        bool isListeningToModalOpen;

        public TutorialModalClosedCommand():base()
        {
           
        }

        public override void DoExecute()
        {
            base.DoExecute();

            bool exist = ProcessExistingModalDialog();
            if (!exist)
            {
                modalOpenedSignal.AddListener(OnModalOpened); 
                isListeningToModalOpen = true;
                // Make sure the modal is opened. Allow 20 secs for the modal to open
                LeanTween.delayedCall(_elementsManager.gameObject, 20f, CheckModalState);
            }
        }

        bool ProcessExistingModalDialog()
        {
            // A non-null handle means the target is already registered, so waiting for an open
            // signal would never fire.
            IModalHandle modalHandle = modalityManager.GetById(tutorialStepData.target);
            if (modalHandle != null)
            {
                modalClosedSignal.AddListener(OnModalClosed);
                return true;
            }
            return false;
        }

        void OnModalOpened(string id)
        {
            if (id == tutorialStepData.target)
            {
                modalOpenedSignal.RemoveListener(OnModalOpened);
                isListeningToModalOpen = false;
                IModalHandle handle = modalityManager.GetById(id);
                // From here the close is tracked through this handle's event, which unsubscribes
                // itself on first call.
                handle.CloseCompleteEvent += Handle_CloseCompleteEvent;
            }
        }

        void Handle_CloseCompleteEvent(IModalHandle modalHandle)
        {
            modalHandle.CloseCompleteEvent -= Handle_CloseCompleteEvent;
            // The handler still checks the id, since the event hands back a handle rather than
            // relying on the subscription alone.
            if (modalHandle.Id == tutorialStepData.target)  
            {
                if (tutorialStepData.id == "FTUE_RANKUP")
                {
                    ExecuteFinalStep();
                }
                else
                {
                    ExecuteFinalStep(1);
                }
            }
        }

        void OnModalClosed(string id)
        {
            if (id == tutorialStepData.target)
            {
                if (tutorialStepData.id == "FTUE_RANKUP")
                {
                    ExecuteFinalStep();
                }
                else
                {
                    ExecuteFinalStep(1);
                }
            }
        }

        void CheckModalState()
        {
            // If the target is still not registered 20 seconds after DoExecute, the step ends
            // rather than waiting indefinitely. If it is registered, nothing happens here and the
            // close listeners finish the step.
            IModalHandle modalHandle = modalityManager.GetById(tutorialStepData.target);
            if (modalHandle == null)
            {
                ExecuteFinalStep();
            }
        }

        public override void Cleanup()
        {
            base.Cleanup();
            // Cancels tweens on _elementsManager.gameObject, so the pending CheckModalState cannot
            // fire after cleanup.
            LeanTween.cancel(_elementsManager.gameObject);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();

            if (isListeningToModalOpen)
            {
                modalOpenedSignal.RemoveListener(OnModalOpened);
            }
            modalClosedSignal.RemoveListener(OnModalClosed);
        }
    }
}
