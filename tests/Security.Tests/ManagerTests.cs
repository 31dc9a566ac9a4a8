/*
 * Tests how SegmentMgr picks the medium and handles failing communication, using a HookedReader
 * whose hook can take a card out of the field or cancel before a command. Each test adds its own
 * cards, mostly with a 40-byte FctStamp segment. Each then runs a frame with no job set and checks
 * the MediumCommunicationFailure that comes back.
 */
using Symelor.Kem.KemSegment.SegmentData;
using Symelor.Kem.KemSegment.SegmentData.OksFctSegment;
using Symelor.Kem.KemSegment.SegmentManager;
using Symelor.Kem.KemSegment.Stubs;
using Xunit;

namespace Symelor.Kem.KemSegment.Tests
{
    public class ManagerTests
    {
        /// <summary>
        /// Value of the second command byte that the hooks below count as a read command.
        /// </summary>
        private const byte READ = 0xC0;
        private readonly HookedReader reader = new HookedReader();
        private readonly SegmentMgr manager;

        public ManagerTests()
        {
            manager = new SegmentMgr(reader);
        }

        private StubCard CardWithSegment(params byte[] uid)
        {
            StubCard card = reader.AddCard(uid);
            // First byte 1 is the segment organisation the frames accept, as in FctJobTests.
            card.AddSegment(FctJobTests.FctStamp, 40)[0] = 1;
            return card;
        }

        private MediumCommunicationFailure ReadAppInfo(LegicPrimeUid requiredMedium = null)
        {
            OksFctFrame frame = new OksFctFrame();
            frame.SetRequiredMediumUid(requiredMedium);
            return manager.HandleJob(frame);
        }

        [Fact]
        public void NoCardInTheField()
        {
            Assert.Equal(MediumCommunicationFailure.NoMediumAvailable, ReadAppInfo());
        }

        [Fact]
        public void RequiredMediumIsPickedOutOfTwoCards()
        {
            CardWithSegment(1, 1, 1, 1);
            CardWithSegment(2, 2, 2, 2);
            OksFctFrame frame = new OksFctFrame();
            frame.SetRequiredMediumUid(new LegicPrimeUid(2, 2, 2, 2));
            Assert.Equal(MediumCommunicationFailure.NoFailure, manager.HandleJob(frame));
            Assert.True(frame.CurrentMedium.Is(new LegicPrimeUid(2, 2, 2, 2)));

            Assert.Equal(MediumCommunicationFailure.RequiredMediumNotAvailable, ReadAppInfo(new LegicPrimeUid(3, 3, 3, 3)));
        }

        [Fact]
        public void CardWithoutTheSegment()
        {
            reader.AddCard(1, 2, 3, 4);
            Assert.Equal(MediumCommunicationFailure.SegmentNotFound, ReadAppInfo());
            // The missing segment leaves five entries of fail information.
            Assert.Equal(5, manager.FailInformation.Length);
        }

        [Fact]
        public void MediumLostOnceIsRetriedToSuccess()
        {
            StubCard card = CardWithSegment(1, 2, 3, 4);
            int losses = 0;
            // The post-increment makes only the first read find the card gone: losses goes from 0
            // to 1 on that read, then from 1 to 2 on the retry, which finds the card, so 2 means
            // exactly one retry.
            reader.BeforeCommand = command => card.InField = !(command[1] == READ && losses++ == 0);
            Assert.Equal(MediumCommunicationFailure.NoFailure, ReadAppInfo());
            Assert.Equal(2, losses);
        }

        [Fact]
        public void MediumLostPastTheRetries()
        {
            StubCard card = CardWithSegment(1, 2, 3, 4);
            int losses = 0;
            // The pre-increment makes every read find the card gone; with one retry allowed that
            // is two reads, so losses ends at 2 when the job gives up.
            reader.BeforeCommand = command => card.InField = !(command[1] == READ && ++losses > 0);
            manager.SetRetriesAfterCommunicationFails(1);
            Assert.Equal(MediumCommunicationFailure.MediumCommunicationLost, ReadAppInfo());
            Assert.Equal(2, losses);
        }

        [Fact]
        public void SilentReaderEndsTheJob()
        {
            CardWithSegment(1, 2, 3, 4);
            // A silent reader answers nothing, which ends the job as a timeout.
            reader.Silent = true;
            Assert.Equal(MediumCommunicationFailure.CommunicationBreakBecauseOfTimeout, ReadAppInfo());
        }

        [Fact]
        public void CancelStopsTheJobBeforeItsNextCommand()
        {
            CardWithSegment(1, 2, 3, 4);
            int commands = 0;
            reader.BeforeCommand = command =>
            {
                Assert.NotEqual(READ, command[1]);
                // Cancel comes from inside the second command's hook, and that command is still
                // sent; the count of 2 shows no third command follows, and the READ assertion
                // shows no read was reached.
                if (++commands == 2)
                {
                    manager.CancelCommunication();
                }
            };
            Assert.Equal(MediumCommunicationFailure.CommunicationBreakBecauseOfCancel, ReadAppInfo());
            Assert.Equal(2, commands);
        }
    }
}
