namespace calretec.datadictionary.DataDictCommon
{
    public enum MedlibErrorType
    {
            /// <summary>
            /// Values are explicit because they are exchanged with the measurement library; never
            /// renumber existing codes.
            /// </summary>
            MleUnknown = 0 ,

            /// <summary>
            /// 1, not 0, means success; 0 is the unknown default of an uninitialised value.
            /// </summary>
            MleNone = 1,// /* No error */

            MleFrameRateTooLow = 2,//    /* the video frame rates is too low - less than that required for the samples processing */

            MleFingerMisplaced = 3,//      /* a finger placed on CP is not found to be in a proper place */

            /// <summary>
            /// A narrower case of MleFrameQualityTooLow; code checking quality failures should
            /// treat both.
            /// </summary>
            MleNotEnoughGoodPixelsInFrame = 4 , //  /* This is just a specific case of MleFrameQualityTooLow, used for okk scale */

            MleFrameQualityTooLow = 5 , //  /* frame too dark/too bright/jitter */

            MleTissueNotFound = 6 , //        /* no tissue found on CP */

            MleAutoLightDoesNotConverge = 7,//   /* failed (some internal iterations limited to 16) to find a proper light control setting */


            //*****************************************************************/
            //             MetLIB Parameter  Results Out of Limits Thesholds   */
            //*****************************************************************/

            MlePprOutOfSystemLimits = 8 , //        /* PPR final result is out of system defined limits */

            /// <summary>
            /// Values 8 to 27 form the system limit block, one code per result parameter.
            /// </summary>
            MleSpo2OutOfSystemLimits = 9 , //       /* SpO2 final result is out of system defined limits */

            MleDiastolicBpOutOfSystemLimits = 10 , //   /* Diastolic  BP final result is out of system defined limits */

            MleSystolicBpOutOfSystemLimits = 11 , //   /* Systolic  BP final result is out of system defined limits */

            MleHbOutOfSystemLimits = 12 , //        /* Hb (Hemoglobin) final result is out of system defined limits */

            MleCbgOutOfSystemLimits = 13 , //       /* CBG (Calibrated blood glucose) final result is out of system defined limits */

            MleHctOutOfSystemLimits = 14 , //       /* Hematocrit final result is out of system defined limits */

            MleBvOutOfSystemLimits = 15 , //        /* Blood viscosity final result is out of system defined limits */

            MlePhOutOfSystemLimits = 16 , //        /* Capillary Ph final result is out of system defined limits */

            MleCo2OutOfSystemLimits = 17 , //       /* Capillary Co2 final result is out of system defined limits */

            MleRbcOutOfSystemLimits = 18 , //       /* Red blood cells count final result is out of system defined limits */

            MleSvOutOfSystemLimits = 19 , //        /* Stroke volume  final result is out of system defined limits */

            MleSvvOutOfSystemLimits = 20 , //       /* Stroke volume variation  final result is out of system defined limits */

            MleCoOutOfSystemLimits = 21 , //        /* Cardiac output  final result is out of system defined limits */

            /// <summary>
            /// The misspelled member name is part of the public API; renaming it breaks callers by
            /// name.
            /// </summary>
            MleMapOutOfSyytemLimits = 22,//         /* Mean Arterial Pressure final result is out of system defined limits */

            MleHgbA1COutOfSystemLimits = 23 , //    /* HgbA1C  final result is out of system defined limits */

            MleO2OutOfSystemLimits = 24 , //        /* Oxigen  final result is out of system defined limits */

            MleParam3OutOfSystemLimits = 25 , //    /* Param3 final result is out of system defined limits */

            MleParam4OutOfSystemLimits = 26 , //    /* Param4 final result is out of system defined limits */

            MleParam5OutOfSystemLimits = 27 , //    /* Param5 final result is out of system defined limits */



            //**************************************************************************
            //                        MET LIB Signals  Validation Thesholds */
            //**************************************************************************/

            MleFftMaximumValueOutOfRange = 40 , //  /* PPG signal maximum FFT value is not in a correct range */

            /// <summary>
            /// Values 28 to 39 are unused; the signal validation block begins at 40.
            /// </summary>
            MleSpO2Discrepancy = 41 , //           /* SpO2 discrepancy found (too high or too low) */

            MleHemoglobinOutOfRange = 42 , //       /* Hb (Hemoglobin)  measurement is out of range */

            MleAbnormalBloodPressure = 43,//       /* Abnormal BP (Diastolic above Systolic or etc.) */

            MleInvalidBloodPressureRatios = 44 , // /* One of the BP ratios is either too low or too high */

            MleIncompatibleColorOrder = 45 , //     /* Incompatible order between PPG and ABASIO light signals */

            MleHistogramWidthOutOfRange = 46 , //   /* Wrong histogram width (higher than (average  +  * STD / 2) */
            /// <summary>
            /// The first 47 appeared before queue errors in the block; keep numbers, not positions,
            /// when inserting.
            /// </summary>
            MleHistogramIsAllZeros = 47 , //   /* Wrong histogram values, all of them are 0 */

            MleQueueTooLarge = 48 , //              /* signalProcessing error of Unexpected Large queue */





            //**************************************************************************
            //                  MET LIB  Calculation of CBP related  Error codes of  */
            //**************************************************************************/
            MleDomainMatrixCalculationError = 49 , //    /* error of CBP calculation */
            /// <summary>
            /// Values 49 to 55 concern CBP calculation and calibration.
            /// </summary>
            MleMatrixIsSingular = 50 , //                /* error of CBP calculation */
            MleMaximumVectorSizeReached = 51 , //        /* error of CBP calculation */
            MleDependentSamplesFound = 52 , //           /* error of CBP calculation */
            MleSampleToReplaceWasCannotBeAutomaticallyFound = 53 , // /* error of CBP calculation */
            MleCbpCalibrationNotConcluded = 54 , //      /* CBP contineous BP calibration  was not concluded */
            /// <summary>
            /// Calibration aborted here is not a measurement failure; the measurement continues
            /// without CBP calibration.
            /// </summary>
            MleCbpCalibrationAborted = 55 , //           /* CBP contineous BP calibration  was aborted because a previous BP sample that is
                                                         //  still the best available one in the DB You should continue the measuremnt o the
                                                         //  next scale ,  the system will not do CBP calibration */


            //**************************************************************************
            //                  MET LIB  CBG / Hb  Error codes of                     */
            //**************************************************************************/
            MleCbgMeasurementFailed = 60 , //                    /* CBG (Glucose) measurement failed */
            /// <summary>
            /// Values 56 to 59 are unused; CBG and Hb codes start at 60.
            /// </summary>
            MleHbMeasurementFailed = 61 ,  //                    /* Hb Hemoglobin measurement failed */

            /// <summary>
            /// Not an error: processing has finished and the session waits for its end frame.
            /// </summary>
            MleMeasurementConcluded = 62,//                      /* Measuremnt data processing is finished (conluding), and the system  waits for
                                                                 //            the end frame with the  temperature  to terminate the measurement session */

            MleCbgRefRequired = 63,//                            /* Externa CBG ref  calibration sample is required */


            /// <summary>
            /// Values 64 to 98 are unused; 99 and 100 both end the measurement.
            /// </summary>
            MleWatchdogExpired = 99,//                        /* Measurement aborted due to watchdog expiration */
            /// <summary>
            /// No trailing comma; appending a member needs one added here first.
            /// </summary>
            MleMeasurementLogFull = 100//                       /* Measurement recording log is full, the measurement is terminated */
    }
}
